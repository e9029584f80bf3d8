/*
 * Moves the control target's local position, adding pos to it when isRelative is set and otherwise
 * replacing it with pos.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/Transform/局部坐标")]
    public class CLLocalPosition : CLControl
    {
        [Header("相对模式")]
        public bool isRelative = false;

        [Header("坐标")]
        public Vector3 pos;

        public override void Execute()
        {
            if (null != controlTarget)
            {
                if(isRelative)
                {
                    // Offset example: local (1,0,0) plus pos (0,2,0) gives (1,2,0).
                    controlTarget.transform.localPosition += pos;
                }
                else
                {
                    controlTarget.transform.localPosition = pos;
                }
            }
        }
    }
}
