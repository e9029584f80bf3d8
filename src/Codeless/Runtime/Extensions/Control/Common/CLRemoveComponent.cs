/*
 * Destroys the first component of the type named by compTypeName on the control target, resolved
 * with CLUtility.GetType; unknown names or absent components are ignored.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    [CLDoc("基础控制/组件/移除组件")]
    [CLRemark("移除组件")]
    public class CLRemoveComponent : CLControl
    {
        [Header("组件类型名称")]
        public string compTypeName;

        public override void Execute()
        {
            if (null != controlTarget)
            {
                var type = CLUtility.GetType(this.compTypeName);
                if (null != type)
                {
                    var comp = controlTarget.GetComponent(type);
                    if (null != comp)
                    {
                        // Destroy is deferred, so the component lingers until the end of the
                        // frame.
                        Destroy(comp);
                    }
                }
            }
        }
    }
}
