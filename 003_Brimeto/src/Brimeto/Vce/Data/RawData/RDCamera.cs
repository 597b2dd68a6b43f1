using System;
using Brimeto.Vce.Geometry;

namespace Brimeto.Vce.Data.RawData
{
    /// <summary>
    /// A camera on the telescope: its pose relative to the telescope (VectorOffset, BiVectorAngle),
    /// the sensor and the lens. Sensor pixels are (row, column, 0); rows run down, columns right.
    /// </summary>
    internal class RDCamera
    {
        public OpticLens Optics { get; set; }
        public int MaxColumns { get; set; }
        public int MaxRows { get; set; }
        public double PixelSize { get; set; }

        /// <summary>
        /// The principal point and distance in pixels, stored negated: X = row, Y = column, Z = distance.
        /// </summary>
        public Vector3D PrincipalCenterPixels { get; set; }
        public BiVector3D BiVectorAngle { get; set; }
        public Vector3D VectorOffset { get; set; }

        public Vector3D LensPosition() => VectorOffset;

        /// <summary>
        /// The sensor pixel of a point in the telescope frame; NaN behind the camera unless extrapolated.
        /// </summary>
        internal Vector3D PointToSensor(Vector3D point, bool extrapolate)
        {
            Vector3D direction = new Spinor3D(BiVectorAngle).RotateCW(point - VectorOffset);
            if (!extrapolate && direction.Y <= 0)
            {
                return new Vector3D(double.NaN, double.NaN, double.NaN);
            }

            Vector3D plane = Optics.DirectionToPlane(direction);
            double distance = Math.Abs(PrincipalCenterPixels.Z);
            return new Vector3D(Math.Abs(PrincipalCenterPixels.X) + distance * plane.X, Math.Abs(PrincipalCenterPixels.Y) + distance * plane.Y, 0);
        }

        /// <summary>
        /// The unit direction, in the telescope frame, of the ray through a sensor pixel.
        /// </summary>
        internal Vector3D SensorToDirection(Vector3D pixel)
        {
            double distance = Math.Abs(PrincipalCenterPixels.Z);
            Vector3D plane = new Vector3D((pixel.X - Math.Abs(PrincipalCenterPixels.X)) / distance, (pixel.Y - Math.Abs(PrincipalCenterPixels.Y)) / distance, 0);
            return new Spinor3D(BiVectorAngle).RotateCCW(Optics.PlaneToDirection(plane));
        }
    }
}
