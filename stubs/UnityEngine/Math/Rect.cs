// Stand-in for UnityEngine (Unity engine): Rect.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public Vector2 min => new Vector2(x, y);
        public Vector2 size => new Vector2(width, height);
    }

    [Serializable]
    public partial class RectOffset
    {
        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }
}
