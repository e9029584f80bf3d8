/*
 * Sets the control target's own active flag (activeSelf) to argActive, calling SetActive only when
 * the flag would change.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/修改Active，带参数")]
    public class CLSetActive : CLControl
    {
        public bool argActive;

        public override void Execute()
        {
            if (null != controlTarget)
            {
                if (argActive != controlTarget.activeSelf)
                {
                    controlTarget.SetActive(argActive);
                }
            }
        }
    }
}
