/*
 * Each LateUpdate turns this object to face the way the main camera faces, with that camera cached
 * once in Start.
 */
using UnityEngine;

namespace JalriDor.Commons
{
    public class BillBoard : MonoBehaviour
    {
        private Camera mainCamera;

        private void Start()
        {
            mainCamera = Camera.main;
        }

        private void LateUpdate()
        {
            transform.LookAt(transform.position + mainCamera.transform.forward);
        }
    }
}
