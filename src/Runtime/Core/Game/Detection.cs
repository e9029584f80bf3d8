/*
 * Finds the nearest Target of the configured types that lies within detectDistance and is in clear
 * line of sight. Detecting rebuilds the candidate list from Target.targets and stores the winner,
 * which IsTarget and GetTargetPoint then report until the next call. ActionCast separately
 * notifies every registered Target, and the gizmo helpers draw the range in the editor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JalriDor.Games
{
    public class Detection : MonoBehaviour
    {
        public float detectDistance = 10f;
        private Target targetPoint;
        private List<TargetType> targetTypes = new List<TargetType>(); // 检测的类型
        private List<Target> targetPoints = new List<Target>(); // 可检测的目标集合

        private float minSqrDistance;
        private float sqrDistance;
        private float sqrDetectDistance;
        private RaycastHit hit;
        private Ray ray;

        private const float GIZMO_DISK_THICKNESS = 0.01f;

        private void RefreshPoints()
        {
            // 选择类型
            targetPoints.Clear();
            // Rebuilt on every call and grouped in the order of targetTypes; a type listed twice
            // adds its targets twice.
            List<Target> poses = Target.targets;
            for (int i = 0; i < targetTypes.Count; i++)
            {
                List<Target> selectPoses = poses.FindAll(t => t.type == targetTypes[i]);
                if (selectPoses != null && selectPoses.Count > 0)
                {
                    targetPoints.AddRange(selectPoses);
                }
            }
        }

        public void SetDetectDistance(float distance)
        {
            detectDistance = distance;
        }

        public void SetPositionTypes(List<TargetType> positions)
        {
            // Keeps the caller's list itself, so later changes to that list affect the next
            // detection.
            targetTypes = positions;
        }

        public void Detecting()
        {
            targetPoint = null;
            // Squared distances avoid square roots. A range of 10 compares against 100, so a
            // target 6 units away (36) is in range.
            sqrDetectDistance = detectDistance * detectDistance;
            minSqrDistance = float.PositiveInfinity;
            sqrDistance = float.PositiveInfinity;
            RefreshPoints();
            for (int i = 0; i < targetPoints.Count; i++)
            {
                sqrDistance = (targetPoints[i].transform.position - transform.position).sqrMagnitude;
                if (sqrDistance <= sqrDetectDistance)
                {
                    ray.origin = transform.position;
                    ray.direction = targetPoints[i].transform.position - transform.position;
                    // The raycast runs only for a target closer than the best so far. It counts
                    // only when the first thing hit is that target's own transform, so anything in
                    // between blocks it.
                    if (minSqrDistance > sqrDistance && Physics.Raycast(ray, out hit, detectDistance) && hit.transform == targetPoints[i].transform)
                    {
                        minSqrDistance = sqrDistance;
                        targetPoint = targetPoints[i];
                    }
                }
            }
        }

        // 通知外部脚本
        public void ActionCast()
        {
            // Every registered Target is notified with this transform, whatever its type or
            // distance.
            for (int i = 0; i < Target.targets.Count; i++)
            {
                Target.targets[i].ActionReceiver(transform);
            }
        }

        public bool IsTarget()
        {
            return targetPoint != null;
        }

        public Target GetTargetPoint()
        {
            return targetPoint;
        }

        #region Gizmos

        private void OnDrawGizmosSelected()
        {
            DrawWireDisk(transform.position, detectDistance, Color.green);
        }

        public void DrawGizmoDisk(Transform t, float radius)
        {
            Matrix4x4 prevMatrix = Gizmos.matrix;
            Gizmos.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
            // Squashing the sphere's Y scale to 0.01 makes it draw as a flat disk; the previous
            // matrix is restored afterwards.
            Gizmos.matrix = Matrix4x4.TRS(t.position, t.rotation, new Vector3(1f, GIZMO_DISK_THICKNESS, 1f));
            Gizmos.DrawSphere(Vector3.zero, radius);
            Gizmos.matrix = prevMatrix;
        }

        public void DrawWireDisk(Vector3 position, float radius, Color color)
        {
            Color prevColor = Gizmos.color;
            Gizmos.color = color;
            Matrix4x4 prevMatrix = Gizmos.matrix;
            // Applies the same flattening, level with the world, and draws it as a wire shape;
            // both the matrix and the colour are restored.
            Gizmos.matrix = Matrix4x4.TRS(position, Quaternion.identity, new Vector3(1f, GIZMO_DISK_THICKNESS, 1f));
            Gizmos.DrawWireSphere(Vector3.zero, radius);
            Gizmos.matrix = prevMatrix;
            Gizmos.color = prevColor;
        }
        #endregion
    }
}
