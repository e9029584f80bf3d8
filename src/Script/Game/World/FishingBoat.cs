/*
 * Moves the boat across the water plane with DOTween. Initialize snaps the boat to a wait
 * position's x and z, keeping its height, and loads the first general settings entry.
 * MoveToDestination turns toward the target over boatTurnTime, then moves there at boatSpeed and
 * calls onFinish on arrival.
 */
using DG.Tweening;
using JalriDor.Managers;
using JalriDor.ScriptTables;
using UnityEngine;

namespace JalriDor.Games
{
    public class FishingBoat : MonoBehaviour
    {
        [Header("船对象")]
        public GameObject boatObject;
        Vector3 destination;

        private Vector3 lookDirection;
        GeneralSetInfo setConf;
        public void Initialize(Vector3 waitPosition)
        {
            destination = transform.position;
            destination.x = waitPosition.x;
            destination.z = waitPosition.z;
            transform.position = destination;
            setConf = DataManager.Instance.m_TableMgr.m_GeneralSetTable.infos[0];
        }

        public void MoveToDestination(Vector3 dest, TweenCallback onFinish)
        {
            destination.x = dest.x;
            destination.z = dest.z;
            lookDirection = destination - transform.position;
            // Only x and z change, so the boat keeps its height; SetSpeedBased makes boatSpeed
            // units per second rather than a duration.
            transform.DORotateQuaternion(Quaternion.LookRotation(lookDirection), setConf.boatTurnTime).OnComplete(() =>
            {
                transform.DOMove(
                destination, setConf.boatSpeed).SetSpeedBased(true).OnComplete(onFinish);
            });
        }
    }
}
