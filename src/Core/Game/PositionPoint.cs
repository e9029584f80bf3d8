/*
 * Keeps a static registry of spawn points by SeafoodPosition: points add themselves when enabled
 * and drop out when disabled. Shuffle randomises the order of each list, and GetPositionPoint then
 * hands the points out in rotation.
 */
using System.Collections.Generic;
using DORLABEX.Util;
using UnityEngine;
using JalriDor.ScriptTables;

namespace JalriDor.Games
{
    public class PositionPoint : MonoBehaviour
    {
        [Aka]
        [Header("出生点类型")]
        public SeafoodPosition pointType;

        #region Public Variables
        /// <summary>
        /// Shared by all instances. A type's key remains, holding an empty list, after its last
        /// point is disabled.
        /// </summary>
        public static Dictionary<SeafoodPosition, List<PositionPoint>> dicPositionPoints = new Dictionary<SeafoodPosition, List<PositionPoint>>();

        #endregion

        #region Private Variables

        #endregion

        #region Public Functions
        private void OnEnable()
        {
            if (dicPositionPoints.TryGetValue(pointType, out List<PositionPoint> points) == false)
            {
                points = new List<PositionPoint>();
            }
            points.Add(this);
            dicPositionPoints[pointType] = points;
        }

        private void OnDisable()
        {
            if (dicPositionPoints.TryGetValue(pointType, out List<PositionPoint> points) == true)
            {
                points.Remove(this);
                dicPositionPoints[pointType] = points;
            }
        }

        public static void Shuffle()
        {
            foreach (var posItem in dicPositionPoints)
            {
                posItem.Value.Shuffle();
            }
        }

        /// <summary>
        /// Round-robin: takes the first point and moves it to the end, so [A, B, C] returns A and
        /// leaves [B, C, A]. Returns null when the type has no enabled points.
        /// </summary>
        public static PositionPoint GetPositionPoint(SeafoodPosition positionType)
        {
            PositionPoint pnt = null;
            if (dicPositionPoints.TryGetValue(positionType, out List<PositionPoint> points) == true && points.Count > 0)
            {
                pnt = points[0];
                points.Remove(pnt);
                points.Add(pnt);
            }
            return pnt;
        }
        #endregion

        #region Private Functions

        #endregion
    }
}
