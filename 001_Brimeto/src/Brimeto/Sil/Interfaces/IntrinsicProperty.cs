using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Brimeto.Contracts.SpatialImaging;

namespace Brimeto.Sil.Interfaces
{
    /// <summary>
    /// Defines the inner camera parameters (inner orientation).
    /// </summary>
    /// <remarks>
    /// The exposure station is defined as the projection centre (pinhole) of the camera. The position
    /// and the orientation of the exposure station with respect to the sensor coordinate system are
    /// called interior orientation. The position of the point inside the camera lens where the optical
    /// axis intersects the image plane is called the principal point; the distance from the principal
    /// point to the projection centre is known as the principal distance. With exception of the
    /// statements about the principal plane, all measures are given in image pixel. Every pixel
    /// has size 1 × 1.
    /// </remarks>
    public class IntrinsicProperty : IIntrinsicProperty 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IntrinsicProperty"/> class.
        ///  Uses the center of the image as principal point.
        /// </summary>
        /// <param name="widthPixels">
        /// Image width in pixels.
        /// </param>
        /// <param name="heightPixels">
        /// Image height in pixels.
        /// </param>
        /// <param name="principalDistance">
        /// Principal distance in pixels.
        /// </param>
        public IntrinsicProperty(int widthPixels, int heightPixels, double principalDistance)
            : this(
                widthPixels,
                heightPixels,
                widthPixels / 2.0,
                heightPixels / 2.0,
                principalDistance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntrinsicProperty"/> class.
        /// </summary>
        /// <param name="widthPixels">
        /// Image width in pixels.
        /// </param>
        /// <param name="heightPixels">
        /// Image height in pixels.
        /// </param>
        /// <param name="principalPointColumnInPixel">
        /// The x coordinate of the principal point in the underlying image.
        /// </param>
        /// <param name="principalPointRowInPixel">
        /// The y coordinate of the principal point in the underlying image.
        /// </param>
        /// <param name="principalDistanceInPixel">
        /// Principal distance in pixels.
        /// </param>
        public IntrinsicProperty(int widthPixels, int heightPixels, double principalPointColumnInPixel, double principalPointRowInPixel, double principalDistanceInPixel)
        {
            // Each dimension and the principal distance must be strictly positive, so zero or
            // negative input throws before any property is set.
            if (widthPixels <= 0)
                throw new ArgumentOutOfRangeException("widthPixels", "Must be positive and different from zero.");

            if (heightPixels <= 0)
                throw new ArgumentOutOfRangeException("heightPixels", "Must be positive and different from zero.");

            if (principalDistanceInPixel <= 0.0)
                throw new ArgumentOutOfRangeException("principalDistanceInPixel", "Must be positive and different from zero.");

            // The principal point must also be strictly positive, so a point on the left or top
            // image edge (zero) throws; no upper bound against width or height is checked.
            if (principalPointColumnInPixel <= 0.0)
                throw new ArgumentOutOfRangeException("principalPointColumnInPixel", "Must be positive and different from zero.");

            if (principalPointRowInPixel <= 0.0)
                throw new ArgumentOutOfRangeException("principalPointRowInPixel", "Must be positive and different from zero.");

            // Properties have private setters, so the values fixed here stay unchanged for the
            // lifetime of the instance.
            WidthInPixel = widthPixels;
            HeightInPixel = heightPixels;
            PrincipalDistanceInPixel = principalDistanceInPixel;
            PrincipalPointColumnInPixel = principalPointColumnInPixel;
            PrincipalPointRowInPixel = principalPointRowInPixel;
        }

        #region Intrisic implementation

        /// <summary>
        /// The width of the image sensor in pixels.
        /// </summary>
        public int WidthInPixel
        {
            get;
            private set;
        }

        /// <summary>
        /// The height of the image sensor in pixels.
        /// </summary>
        public int HeightInPixel
        {
            get;
            private set;
        }

        /// <summary>
        /// The distance between the Principal Point and the projection center in pixels.
        /// </summary>
        public double PrincipalDistanceInPixel
        {
            get;
            private set;
        }

        /// <summary>
        /// The x coordinate of the Principal Point intersection in the camera sensor.
        /// </summary>
        public double PrincipalPointColumnInPixel
        {
            get;
            private set;
        }

        /// <summary>
        /// The y coordinate of the Principal Point intersection in the camera sensor.
        /// </summary>
        public double PrincipalPointRowInPixel
        {
            get;
            private set;
        }
        #endregion
        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The order is width, height, distance, then row before column, which differs from the
            // constructor order. Invariant culture keeps the decimal point stable across locales,
            // e.g. "640, 480, 1000.5, 240, 320".
            return string.Join(
                ", ",
                new string[]
                {
                    WidthInPixel.ToString(CultureInfo.InvariantCulture),
                    HeightInPixel.ToString(CultureInfo.InvariantCulture),
                    PrincipalDistanceInPixel.ToString(CultureInfo.InvariantCulture),
                    PrincipalPointRowInPixel.ToString(CultureInfo.InvariantCulture),
                    PrincipalPointColumnInPixel.ToString(CultureInfo.InvariantCulture)
                });
        }
    }
}
