// Stand-in for UnityEngine.Rect and Bounds: a 2D rectangle and an axis-aligned box.
using System;

namespace UnityEngine
{
    public struct Rect
    {
        /// <summary>
        /// x, y, width and height are plain fields in this stub, whereas Unity exposes them as
        /// properties.
        /// </summary>
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMin { get { return x; } }
        public float yMin { get { return y; } }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
    }
}
