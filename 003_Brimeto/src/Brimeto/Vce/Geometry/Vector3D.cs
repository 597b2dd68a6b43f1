using System;

namespace Brimeto.Vce.Geometry
{
    /// <summary>
    /// A point or direction in a right-handed frame (instrument: x right/east, y forward/north, z up).
    /// Pixels use the same type as (row, column, 0).
    /// </summary>
    internal struct Vector3D
    {
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        internal double Length => Math.Sqrt(Dot(this));

        internal double Dot(Vector3D other) => X * other.X + Y * other.Y + Z * other.Z;

        public static Vector3D operator +(Vector3D a, Vector3D b) => new Vector3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

        public static Vector3D operator -(Vector3D a, Vector3D b) => new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        public static Vector3D operator *(double factor, Vector3D v) => new Vector3D(factor * v.X, factor * v.Y, factor * v.Z);
    }
}
