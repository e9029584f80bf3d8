// Stand-in for UnityEngine (Unity engine): Matrix4x4 (translation, rotation, scale).
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct Matrix4x4
    {
        internal Vector4 m_Column0, m_Column1, m_Column2, m_Column3;

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 x = q * Vector3.right * s.x, y = q * Vector3.up * s.y, z = q * Vector3.forward * s.z;
            return new Matrix4x4
            {
                m_Column0 = new Vector4(x.x, x.y, x.z, 0f),
                m_Column1 = new Vector4(y.x, y.y, y.z, 0f),
                m_Column2 = new Vector4(z.x, z.y, z.z, 0f),
                m_Column3 = new Vector4(pos.x, pos.y, pos.z, 1f),
            };
        }
    }
}
