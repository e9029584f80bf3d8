/*
 * Marks scene objects as typed targets and keeps every enabled one in a static list, maintained by
 * OnEnable and OnDisable. Seafood registers OnActionDetect through Initialize and receives
 * disturbances via ActionReceiver. Static helpers search the list by type for a random surface
 * point or the nearest object.
 */
using System.Collections.Generic;
using UnityEngine;
using JalriDor.Utils;
using JalriDor.Managers;
using DORLABEX.Util;

namespace JalriDor.Games
{
    public class Target : MonoBehaviour
    {
        public static List<Target> targets = new List<Target>();
        [Aka]
        [Header("目标类型")]
        public TargetType type;

        float distance = 100f;
        private System.Action<Transform> onAction;

        void OnEnable()
        {
            targets.Add(this);
        }

        void OnDisable()
        {
            targets.Remove(this);
            onAction = null;
        }

        public void Initialize(System.Action<Transform> onAction,TargetType targetType)
        {
            this.onAction = onAction;
            this.type = targetType;
        }


        public void ActionReceiver(Transform origin)
        {
            onAction?.Invoke(origin);
        }

        /// <summary>
        /// 获取障碍物随机表面点坐标
        /// </summary>
        /// <returns></returns>
        public RaycastHit GetRandomSurfacePoint()
        {
            Vector3 randomVector = Random.onUnitSphere;
            // The ray starts 100 units out along a random unit vector and points back at the
            // centre, and only this object's collider is tested. For example, (0,1,0) casts from
            // 100 above straight down. A miss returns the default hit.
            Ray ray = new Ray(transform.position + randomVector * distance, -randomVector);
            RaycastHit raycastHit;
            GetComponent<Collider>().Raycast(ray, out raycastHit, distance);
            return raycastHit;
        }

        /// <summary>
        /// 根据目标类型，获取全部物体（目前仅用于海草）
        /// </summary>
        /// <returns></returns>
        public static List<Target> GetTargetsByType(TargetType targetType)
        {
            return targets.FindAll(t=>t.type==targetType);
        }

        /// <summary>
        /// 获取完全随机一个场景上表面障碍物（目前仅用于海藻）
        /// </summary>
        /// <param name="targetType"></param>
        public static RaycastHit RandomGetSurfacePoint(TargetType targetType)
        {

            List<Target> targets = null;
            int childCount = 0;
            //如果子物体过多，会导致多次重试，直到抓取到子物体少的为止
            while ((targets == null || targets.Count <= 0) && Target.targets.Exists(t => t.type == targetType))
            {
           targets= Target.targets.FindAll(t => t.type == targetType && t.transform.childCount <= childCount);
                childCount++;
            }

            if (targets == null || targets.Count <= 0)
            {
                // No target of the type yields a default RaycastHit.
                return default;
            }
            Target target = targets.RandomPick();
            return target.GetRandomSurfacePoint();
        }
        /// <summary>
        /// 针对目标的海洋动物
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="targetPoint"></param>
        /// <param name="targetType"></param>
        /// <returns></returns>
        public static TResult GetNearestTarget<TResult>(Vector3  targetPoint, TargetType targetType)
        {
            float minSqrDis = float.PositiveInfinity;
            float curDis = 0;
            int index = -1;
            for (int i = 0; i < targets.Count; i++)
            {

                if (targets[i].type == targetType)
                {
                    curDis = (targets[i].transform.position - targetPoint).sqrMagnitude;
                    // Strict < keeps the earliest entry on equal distances. When no target has the
                    // type, default is returned.
                    if (curDis < minSqrDis)
                    {
                        index = i;
                        minSqrDis = curDis;
                    }
                }
            }
            if (index == -1)
                return default;
            return targets[index].GetComponent<TResult>();
        }
    }
}
