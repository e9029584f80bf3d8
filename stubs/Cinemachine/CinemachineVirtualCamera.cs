// Stand-in for Cinemachine (Unity camera package): CinemachineVirtualCamera and its lens, which only hold their values.
using System;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public bool Orthographic;
        public float OrthographicSize;
        public float FieldOfView;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5f, FieldOfView = 60f };
    }
}
