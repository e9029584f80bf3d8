// Stand-in for UnityEngine (Unity engine): renderers, particle systems, materials, sprites, textures, fonts and gradients (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        // 单位立方体网格在世界空间中的包围盒
        public Bounds bounds
        {
            get
            {
                Vector3 min = Vector3.one * float.PositiveInfinity, max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f));
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
    }

    public partial class TrailRenderer : Renderer
    {
    }

    public partial class ParticleSystem : Component
    {
        /// <summary>
        /// Empty: nothing is emitted or stopped, and there is no particle state to query; Unity's
        /// particle system starts and stops emission.
        /// </summary>
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public partial struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 min => center - size * 0.5f;
        public Vector3 max => center + size * 0.5f;
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            m_Properties = new Dictionary<string, object>(source.m_Properties);
        }

        public void SetFloat(string propertyName, float value) => m_Properties[propertyName] = value;
        public void SetVector(string propertyName, Vector4 value) => m_Properties[propertyName] = value;
    }

    public partial class Texture : Object
    {
    }

    // 空白纹理：不透明白色
    public partial class Texture2D : Texture
    {
        readonly int m_Width = 1, m_Height = 1;

        public int width => m_Width;
        public int height => m_Height;

        public Color GetPixel(int x, int y) => Color.white;
    }

    public partial class Sprite : Object
    {
        Texture2D m_Texture;

        /// <summary>
        /// Unless m_Texture is already set, a new 1 x 1 texture is made on first use, so
        /// textureRect is (0, 0, 1, 1); in Unity it is the sprite's area in its real texture.
        /// </summary>
        public Texture2D texture => m_Texture ??= new Texture2D { name = name };
        public Rect textureRect => new Rect(0f, 0f, texture.width, texture.height);
    }

    public partial class Font : Object
    {
    }

    [Serializable]
    public partial class Gradient
    {
        [SerializeField]
        GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_ColorKeys.Clone();
            set => m_ColorKeys = (GradientColorKey[])value.Clone();
        }

        /// <summary>
        /// There are no alpha keys here, so alpha comes from the color keys' own alpha; Unity's
        /// Gradient takes alpha from separate alpha keys.
        /// </summary>
        public Color Evaluate(float time)
        {
            GradientColorKey[] k = (GradientColorKey[])m_ColorKeys.Clone();
            if (k.Length == 0)
                return Color.white;
            Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
            if (time <= k[0].time)
                return k[0].color;
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                    return Color.Lerp(k[i - 1].color, k[i].color, (time - k[i - 1].time) / Math.Max(k[i].time - k[i - 1].time, 1e-6f));
            }
            return k[k.Length - 1].color;
        }
    }

    [Serializable]
    public partial struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }
}
