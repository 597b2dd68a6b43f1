using System;
using System.Globalization;
using Brimeto.Contracts.SpatialImaging;

namespace Brimeto.Sil.Interfaces
{
    /// <summary>
    /// The CameraProperty defines the physical properties of a camera. In this case the property defines the pixel 
    /// size in [m].
    /// </summary>
    /// <seealso cref="Brimeto.Contracts.SpatialImaging.ICameraProperty" />
    public class CameraProperty : ICameraProperty 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CameraProperty"/> class.
        /// </summary>
        /// <param name="size">The size of the pixel in [m]</param>
        public CameraProperty(double size)
        {
            // The size is not validated, so zero or negative values are stored. The private setter
            // keeps the value fixed after construction.
            PixelSize = size;
        }
        /// <summary>
        /// Gets the size of the pixel in [m].
        /// </summary>
        /// <value>
        /// The pixel size given in [m]
        /// </value>
        public double PixelSize
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Only the single pixel size is printed, with invariant culture, e.g. "5.5E-06".
            return PixelSize.ToString(CultureInfo.InvariantCulture);
        }
    }
}
