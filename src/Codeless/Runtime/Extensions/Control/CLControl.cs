/*
 * Base component for codeless control actions. Awake calls PreExecute, which defaults an empty
 * controlTarget to this GameObject, and Execute is an empty hook. Overrides that skip the base
 * calls leave an unset controlTarget null.
 */
using UnityEngine;

namespace DORLABEX.Codeless.Control
{
    /// <summary>
    /// 无代码控制动作的基类
    /// </summary>
    public class CLControl : MonoBehaviour
    {
        [Header("控制目标，为空时控制自身")]
        public GameObject controlTarget;

        protected virtual void Awake()
        {
            PreExecute();
        }

        /// <summary>
        /// 执行前的准备
        /// </summary>
        protected virtual void PreExecute()
        {
            if (null == controlTarget)
            {
                controlTarget = gameObject;
            }
        }

        public virtual void Execute()
        {
        }
    }
}
