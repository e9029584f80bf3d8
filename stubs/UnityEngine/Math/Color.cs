// Stand-in for UnityEngine (Unity engine): Color and Color32.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public partial struct Color : IEquatable<Color>
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color red => new Color(1f, 0f, 0f);
        public static Color green => new Color(0f, 1f, 0f);
        public static Color black => new Color(0f, 0f, 0f);
        public static Color white => new Color(1f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f);

        public float maxColorComponent => Math.Max(Math.Max(r, g), b);

        public static Color Lerp(Color x, Color y, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
        }

        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        public bool Equals(Color o) => r.Equals(o.r) && g.Equals(o.g) && b.Equals(o.b) && a.Equals(o.a);
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    [Serializable]
    public partial struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color32(Color c)
        {
            static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
            return new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
        }
    }
}
