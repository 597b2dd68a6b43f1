using System;

namespace Brimeto.Vce.Geometry
{
    /// <summary>
    /// The lens of a camera. A camera direction (x right, y along the optical axis, z up) maps to
    /// the image plane at unit distance as (row, column, 0): Even (and None) are rectilinear, Iso is
    /// an equidistant fisheye scaled by AngularMagnification. LensDistortion[i] is the coefficient of
    /// the radius to the power i in the odd radial polynomial (None ignores it), and DecenteringAngle
    /// holds the decentering terms along rows (f) and columns (g).
    /// </summary>
    internal class OpticLens
    {
        public enum LensType
        {
            None,
            Even,
            Iso
        }

        public OpticLens(LensType type, double[] lensDistortion, BiVector3D decenteringAngle, double angularMagnification)
        {
            Type = type;
            LensDistortion = lensDistortion;
            DecenteringAngle = decenteringAngle;
            AngularMagnification = angularMagnification;
        }

        public LensType Type { get; }
        public double[] LensDistortion { get; }
        public BiVector3D DecenteringAngle { get; }
        public double AngularMagnification { get; }

        internal Vector3D DirectionToPlane(Vector3D direction)
        {
            double side = Math.Sqrt(direction.X * direction.X + direction.Z * direction.Z);
            if (side == 0)
            {
                return new Vector3D(0, 0, 0);
            }

            double radius = Type == LensType.Iso
                ? AngularMagnification * Math.Atan2(side, direction.Y)
                : side / direction.Y;
            return Distort(new Vector3D(-radius * direction.Z / side, radius * direction.X / side, 0));
        }

        /// <summary>
        /// The unit direction of the ray through a point of the image plane.
        /// </summary>
        internal Vector3D PlaneToDirection(Vector3D distorted)
        {
            // Fixed-point iteration: the distortion is a small correction to the identity.
            Vector3D plane = distorted;
            for (int i = 0; i < 100; i++)
            {
                Vector3D error = distorted - Distort(plane);
                plane = plane + error;
                if (error.Length < 1e-15)
                {
                    break;
                }
            }

            double radius = plane.Length;
            if (Type != LensType.Iso)
            {
                Vector3D ray = new Vector3D(plane.Y, 1, -plane.X);
                return (1 / ray.Length) * ray;
            }

            double theta = radius / AngularMagnification;
            double factor = radius == 0 ? 0 : Math.Sin(theta) / radius;
            return new Vector3D(factor * plane.Y, Math.Cos(theta), -factor * plane.X);
        }

        private Vector3D Distort(Vector3D plane)
        {
            if (Type == LensType.None)
            {
                return plane;
            }

            double row = plane.X;
            double column = plane.Y;
            double square = row * row + column * column;
            double radial = 1;
            for (int i = 3; i < LensDistortion.Length; i += 2)
            {
                radial += LensDistortion[i] * Math.Pow(square, (i - 1) / 2);
            }

            double rowTerm = DecenteringAngle.f;
            double columnTerm = DecenteringAngle.g;
            return new Vector3D(
                row * radial + rowTerm * (square + 2 * row * row) + 2 * columnTerm * row * column,
                column * radial + columnTerm * (square + 2 * column * column) + 2 * rowTerm * row * column,
                0);
        }
    }
}
