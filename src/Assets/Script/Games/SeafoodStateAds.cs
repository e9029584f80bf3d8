/*
 * Anchors a seafood to a point on a stone's surface and keeps it there. Enter picks a stone with
 * the lowest ads count that can take seafood, raises that stone's count, and creates a
 * "FollowPoint" child of the stone at the hit point. Update then copies that anchor's position and
 * rotation onto the seafood every frame. The anchor is kept in a field, so later entries reuse it
 * instead of picking a stone again.
 */
using JalriDor.Controllers;
using JalriDor.Managers;
using JalriDor.Utils.FSM;
using System.Collections.Generic;
using UnityEngine;
using DORLABEX.Util;
using DORLABEX.UI;
using JalriDor.ScriptTables;
using System;

namespace JalriDor.Games
{
    public class SeafoodStateAds : IState<SeafoodStateId, Seafood>
    {
        private RaycastHit hit;
        private Transform followPoint;
        private ActivityRock adsRock;
        /// <summary>
        /// Scratch list that GetCanAdsStone clears and refills on each call.
        /// </summary>
        private List<Target> canAdsTargets = new List<Target>();

        #region Public Functions
        /// <summary>
        /// When no stone is available, the returned hit has no transform, so no anchor is made and
        /// the seafood stays where it is.
        /// </summary>
        public void Enter(Seafood usedObject)
        {
            // 没有可吸附的石头时留在原地
            if (followPoint == null && (hit = GetCanAdsStone()).transform != null)
            {
                adsRock = hit.transform.GetComponent<ActivityRock>();
                if (adsRock != null)
                {
                    // The count is raised only when a new anchor is created, so re-entering with
                    // an existing anchor does not count the seafood twice.
                    adsRock.AddAdsCount(1);
                }
                followPoint = new GameObject("FollowPoint").GetComponent<Transform>();
                followPoint.SetParent(hit.transform);
                followPoint.position = hit.point;
                followPoint.forward = hit.normal;
                // Forward first matches the surface normal. Turning it 90 degrees about its own
                // right axis leaves it perpendicular to the normal, so it lies along the surface.
                followPoint.forward = Quaternion.AngleAxis(90f, followPoint.right) * followPoint.forward;
            }
            if (usedObject.animator != null)
            {
                usedObject.animator.SetTrigger("idle");
            }
        }

        public void Exit(Seafood usedObject)
        {
        }

        public SeafoodStateId GetStateId()
        {
            return SeafoodStateId.Adsorption;
        }

        public void Update(Seafood usedObject)
        {
            // Without an anchor the seafood keeps its current pose.
            if (followPoint == null)
            {
                return;
            }
            usedObject.transform.position = followPoint.position;
            usedObject.transform.rotation = followPoint.rotation;
        }

        /// <summary>
        /// Picks among the stones with the lowest ads count. Each pass admits stones that can take
        /// seafood and whose count is at most targetCount, then raises the threshold by one. With
        /// counts 2 and 3, passes 0 and 1 find nothing and pass 2 takes the stone at 2.
        /// </summary>
        private RaycastHit GetCanAdsStone()
        {
            canAdsTargets.Clear();
            List<Target> poses = Target.GetTargetsByType(TargetType.Stone);
            int targetCount = 0;
            // The Exists check ends the loop when no stone can take seafood, which leaves the list
            // empty.
            while (canAdsTargets.Count <= 0 && poses.Exists(t => t.TryGetComponent(out ActivityRock r) && r.isCanAds))
            {
                for (int i = 0; i < poses.Count; i++)
                {
                    if (poses[i].TryGetComponent(out ActivityRock rock) == true)
                    {
                        if (rock.isCanAds == true)
                        {
                            if (rock.GetAdsCount() <= targetCount)
                            {
                                canAdsTargets.Add(poses[i]);
                            }
                        }
                    }
                }
                targetCount += 1;
            }
            // default has a null transform, which Enter treats as no stone.
            return canAdsTargets.Count > 0 ? canAdsTargets.RandomPick().GetRandomSurfacePoint() : default;
        }
        #endregion
    }
}
