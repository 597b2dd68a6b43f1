using System;

namespace Brimeto.Vce.Geometry
{
    /// <summary>
    /// The rotation a <see cref="BiVector3D"/> makes, held as a unit quaternion. Rotations turn
    /// counterclockwise (right-hand rule) about their axis.
    /// </summary>
    internal struct Spinor3D
    {
        private readonly double w;
        private readonly double x;
        private readonly double y;
        private readonly double z;

        private Spinor3D(double w, double x, double y, double z)
        {
            this.w = w;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Spinor3D(BiVector3D angle)
        {
            double theta = Math.Sqrt(angle.f * angle.f + angle.g * angle.g + angle.h * angle.h);
            double factor = theta == 0 ? 0.5 : Math.Sin(theta / 2) / theta;
            this.w = Math.Cos(theta / 2);
            this.x = factor * angle.f;
            this.y = factor * angle.g;
            this.z = factor * angle.h;
        }

        /// <summary>
        /// The rotation a, then b.
        /// </summary>
        public static Spinor3D operator &(Spinor3D a, Spinor3D b)
        {
            return new Spinor3D(
                b.w * a.w - b.x * a.x - b.y * a.y - b.z * a.z,
                b.w * a.x + b.x * a.w + b.y * a.z - b.z * a.y,
                b.w * a.y - b.x * a.z + b.y * a.w + b.z * a.x,
                b.w * a.z + b.x * a.y - b.y * a.x + b.z * a.w);
        }

        /// <summary>
        /// The 3x3 rotation matrix, so that MatrixCCW times v equals RotateCCW(v).
        /// </summary>
        public double[,] MatrixCCW => new double[,]
        {
            { 1 - 2 * (y * y + z * z), 2 * (x * y - w * z), 2 * (x * z + w * y) },
            { 2 * (x * y + w * z), 1 - 2 * (x * x + z * z), 2 * (y * z - w * x) },
            { 2 * (x * z - w * y), 2 * (y * z + w * x), 1 - 2 * (x * x + y * y) }
        };

        public Vector3D RotateCCW(Vector3D v)
        {
            double[,] m = MatrixCCW;
            return new Vector3D(
                m[0, 0] * v.X + m[0, 1] * v.Y + m[0, 2] * v.Z,
                m[1, 0] * v.X + m[1, 1] * v.Y + m[1, 2] * v.Z,
                m[2, 0] * v.X + m[2, 1] * v.Y + m[2, 2] * v.Z);
        }

        /// <summary>
        /// The inverse rotation.
        /// </summary>
        internal Vector3D RotateCW(Vector3D v) => new Spinor3D(w, -x, -y, -z).RotateCCW(v);

        /// <summary>
        /// The rotation vector, with an angle in [-pi, pi].
        /// </summary>
        public BiVector3D GetAngle()
        {
            double sine = Math.Sqrt(x * x + y * y + z * z);
            if (sine == 0)
            {
                return new BiVector3D(0, 0, 0);
            }

            double theta = 2 * Math.Atan2(sine, w);
            if (theta > Math.PI)
            {
                theta -= 2 * Math.PI;
            }

            return new BiVector3D(theta * x / sine, theta * y / sine, theta * z / sine);
        }
    }
}
