/*
 * Flips the control target's own active flag, so running it twice restores the original state.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/Active切换")]
    public class CLToggleActive : CLControl
    {
        public override void Execute()
        {
            if (null != controlTarget)
            {
                controlTarget.SetActive(!controlTarget.activeSelf);
            }
        }
    }
}
