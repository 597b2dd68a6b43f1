using System;
using Brimeto.Vce.Geometry;

namespace Brimeto.Vce.Data.RawData
{
    /// <summary>
    /// An image taken with the telescope at a pose relative to the instrument. Its pixels are output
    /// pixels (row, column, 0): the sensor rectangle from SourceRow/SourceColumn of size
    /// SourceHeight x SourceWidth scaled to HeightPixels x WidthPixels.
    /// </summary>
    internal class RDImage
    {
        public RDImage(Vector3D translation, BiVector3D rotation)
        {
            TelescopePosition = translation;
            Orientation = rotation;
            Rotation = new Spinor3D(rotation);
        }

        public Vector3D TelescopePosition { get; }
        public BiVector3D Orientation { get; }
        public Spinor3D Rotation { get; }
        public RDCamera Camera { get; set; }
        public int HeightPixels { get; set; }
        public int WidthPixels { get; set; }
        public int SourceRow { get; set; }
        public int SourceColumn { get; set; }
        public int SourceHeight { get; set; }
        public int SourceWidth { get; set; }

        /// <summary>
        /// Horizontal field of view of the output image in radians, across the principal point's row.
        /// </summary>
        public double HzAperture => Aperture(
            new Vector3D(Math.Abs(Camera.PrincipalCenterPixels.X), SourceColumn, 0),
            new Vector3D(Math.Abs(Camera.PrincipalCenterPixels.X), SourceColumn + SourceWidth, 0));

        public double VtAperture => Aperture(
            new Vector3D(SourceRow, Math.Abs(Camera.PrincipalCenterPixels.Y), 0),
            new Vector3D(SourceRow + SourceHeight, Math.Abs(Camera.PrincipalCenterPixels.Y), 0));

        /// <summary>
        /// The output pixel of a point in the instrument frame; NaN for a point behind the camera.
        /// </summary>
        public Vector3D AngleToPixel(Vector3D point) => Project(point, false);

        public Vector3D AngleToPixelExtrapolated(Vector3D point) => Project(point, true);

        /// <summary>
        /// The unit direction, in the instrument frame, of the ray through an output pixel.
        /// </summary>
        public Vector3D PixelToAngle(Vector3D pixel)
        {
            Vector3D sensor = new Vector3D(SourceRow + pixel.X * SourceHeight / HeightPixels, SourceColumn + pixel.Y * SourceWidth / WidthPixels, 0);
            return Rotation.RotateCCW(Camera.SensorToDirection(sensor));
        }

        /// <summary>
        /// The projection centre in the instrument frame.
        /// </summary>
        public Vector3D LensPosition() => TelescopePosition + Rotation.RotateCCW(Camera.LensPosition());

        private Vector3D Project(Vector3D point, bool extrapolate)
        {
            Vector3D sensor = Camera.PointToSensor(Rotation.RotateCW(point - TelescopePosition), extrapolate);
            return new Vector3D((sensor.X - SourceRow) * HeightPixels / SourceHeight, (sensor.Y - SourceColumn) * WidthPixels / SourceWidth, 0);
        }

        private double Aperture(Vector3D firstSensorPixel, Vector3D secondSensorPixel)
        {
            double cosine = Camera.SensorToDirection(firstSensorPixel).Dot(Camera.SensorToDirection(secondSensorPixel));
            return Math.Acos(Math.Max(-1, Math.Min(1, cosine)));
        }
    }
}
