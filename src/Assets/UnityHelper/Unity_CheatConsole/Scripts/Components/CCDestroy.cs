/*
 * Destroys its own GameObject delay seconds (default 1) after Start.
 */
using UnityEngine;

namespace DORLABEX.Cheating
{
    public class CCDestroy : MonoBehaviour
    {
        public float delay = 1f;

        private void Start()
        {
            Destroy(gameObject, delay);
        }
    }
}
