/*
 * Reparents the control target under argParent while keeping its world pose; a null argParent
 * moves it to the scene root.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/修改Parent")]
    public class CLSetParent : CLControl
    {
        public Transform argParent;

        public override void Execute()
        {
            if (null != controlTarget)
            {
                controlTarget.transform.SetParent(argParent, true);
            }
        }
    }
}
