/*
 * Value types for a 3D auto-layout: per-axis alignment, six axis orderings, constraint and
 * direction choices, per-axis bool and int triples, and lower and upper padding vectors.
 */
using UnityEngine;

namespace AutoLayout3D
{
    public enum AxisAlignment
    {
        Upper,
        Middle,
        Lower,
    }

    public enum AxisOrder
    {
        XYZ,
        XZY,
        YXZ,
        YZX,
        ZXY,
        ZYX,
    }

    [System.Serializable]
    public struct Bool3
    {
        public bool x;
        public bool y;
        public bool z;
    }

    public enum ConstraintType
    {
        Flexible,
        FixedCellCount,
    }

    public enum Direction
    {
        LowerToUpper,
        UpperToLower,
    }

    /// <summary>
    /// Lacks Serializable, so Unity will not store it in inspector fields, unlike Bool3 and
    /// Padding.
    /// </summary>
    public struct Int3
    {
        public int x;
        public int y;
        public int z;
    }

    [System.Serializable]
    public struct Padding
    {
        public Vector3 lower;
        public Vector3 upper;
    }
}
