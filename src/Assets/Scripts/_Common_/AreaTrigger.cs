/*
 * Forwards Unity trigger enter and exit on this object to inspector-assigned events, passing the
 * other collider; unassigned events are skipped.
 */
using UnityEngine;

namespace JalriDor.Commons
{
    public class AreaTrigger : MonoBehaviour
    {
        [Header("事件")]
        [Tooltip("进入事件")]
        public OnTrigger onEnter;
        [Tooltip("离开事件")]
        public OnTrigger onLeave;

        private void OnTriggerEnter(Collider other)
        {
            onEnter?.Invoke(other);
        }

        private void OnTriggerExit(Collider other)
        {
            onLeave?.Invoke(other);
        }

        /// <summary>
        /// A concrete serializable subclass lets the inspector hold listeners for the Collider
        /// event.
        /// </summary>
        [System.Serializable]
        public class OnTrigger : UnityEngine.Events.UnityEvent<Collider> { };
    }
}
