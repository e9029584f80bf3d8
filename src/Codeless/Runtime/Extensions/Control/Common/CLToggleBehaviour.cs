/*
 * Flips enabled on the first component of the type named by behavTypeName on the control target,
 * resolved with CLUtility.GetType; nothing happens if the name, the component or the Behaviour
 * cast fails.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/组件/Enable切换(组件)")]
    public class CLToggleBehaviour : CLControl
    {
        [Header("组件类型名称")]
        public string behavTypeName;

        public override void Execute()
        {
            if (null != controlTarget)
            {
                var type = CLUtility.GetType(behavTypeName);
                if (null != type)
                {
                    var comp = controlTarget.GetComponent(type);
                    if (null != comp)
                    {
                        // A Transform, for example, is no Behaviour, so the cast gives null.
                        var behav = comp as Behaviour;
                        if (null != behav)
                        {
                            behav.enabled = !behav.enabled;
                        }
                    }
                }
            }
        }
    }
}
