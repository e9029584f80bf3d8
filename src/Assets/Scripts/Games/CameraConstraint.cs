/*
 * Makes this camera mirror a target camera. Projection mode, clip planes, orthographic size, field
 * of view, world position and rotation are copied in LateUpdate, after all Update calls have moved
 * the target.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace JalriDor.Games
{
    public class CameraConstraint : MonoBehaviour
    {
        public Camera target;

        private Camera cameraSelf;

        private Transform transformTarget;


        // Start is called before the first frame update
        void Start()
        {
            cameraSelf = gameObject.GetComponent<Camera>();
            // target must be assigned before Start; its transform is cached here and LateUpdate
            // reads target directly, so an unassigned target throws.
            transformTarget = target.transform;
        }

        // Update is called once per frame
        void LateUpdate()
        {
            // Each property is compared first and written only when it differs, so nothing is
            // assigned on frames where the two cameras already match.
            if (cameraSelf.orthographic != target.orthographic)
            {
                cameraSelf.orthographic = target.orthographic;
            }
            if (cameraSelf.nearClipPlane != target.nearClipPlane)
            {
                cameraSelf.nearClipPlane = target.nearClipPlane;
            }
            if (cameraSelf.farClipPlane != target.farClipPlane)
            {
                cameraSelf.farClipPlane = target.farClipPlane;
            }
            if (cameraSelf.orthographicSize != target.orthographicSize)
            {
                cameraSelf.orthographicSize = target.orthographicSize;
            }
            if (cameraSelf.fieldOfView != target.fieldOfView)
            {
                cameraSelf.fieldOfView = target.fieldOfView;
            }
            // World position and rotation are copied, so the follow holds even if this object and
            // the target have different parents.
            if (transform.position != transformTarget.position)
            {
                transform.position = transformTarget.position;
            }
            if (transform.rotation != transformTarget.rotation)
            {
                transform.rotation = transformTarget.rotation;
            }
        }

    }
}
