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
}
