using System;
using System.Globalization;
using Brimeto.Contracts.SpatialImaging;

namespace Brimeto.Sil.Interfaces
{
    /// <summary>
    /// Describes the position of the source rectangle of the original image within the distorted image.
    /// </summary>
    /// <seealso cref="Brimeto.Contracts.SpatialImaging.IImageProperty" />
    public class ImageProperty : IImageProperty 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageProperty"/> class.
        /// </summary>
        /// <remarks>
        /// The x coordinate inside the distorted image where the source rectanle begins.
        /// The y coordinate inside the distorted image where the source rectangle begins.
        /// 
        /// A negative value indicates that the upper left corner of the source rectangle 
        /// is outside of the distorted rectangle and an offset between the rectangles exists.
        /// 
        /// Negative x indicates that the source is left of the distorted image, negative y indicates 
        /// that the source is upper of the denominator image.
        /// </remarks>
        /// <param name="sourceColumnInPixel">
        /// The Column inside the distorted image where the source rectangle begins.
        /// </param>
        /// <param name="sourceRowInPixel">
        /// The Row inside the distorted image where the source rectangle begins.
        /// </param>
        /// <param name="sourceWidthInPixel">
        /// The width of the source rectangle in pixel.
        /// </param>
        /// <param name="sourceHeightInPixel">
        /// The height of the source rectangle in pixel.
        /// </param>
        /// <param name="imageWidthInPixel">
        /// The width of the distorted image in pixel.
        /// </param>
        /// <param name="imageHeightInPixel">
        /// The height of the distorted image in pixel.
        /// </param>
        public ImageProperty(
            int sourceColumnInPixel,
            int sourceRowInPixel,
            int sourceWidthInPixel,
            int sourceHeightInPixel,
            int imageWidthInPixel,
            int imageHeightInPixel)
        {
            // The values are stored without any range check. A negative source column or row is
            // allowed and means the source rectangle starts outside the distorted image.
            this.ImageWidth = imageWidthInPixel;
            this.ImageHeight = imageHeightInPixel;
            this.SourceHeightInPixel = sourceHeightInPixel;
            this.SourceWidthInPixel = sourceWidthInPixel;
            this.SourceRowInPixel = sourceRowInPixel;
            this.SourceColumnInPixel = sourceColumnInPixel;
        }

        #region Our properties

        /// <summary>
        /// Gets or sets the x coordinate inside the distorted image where the source rectanle begins.
        /// </summary>
        public int SourceColumnInPixel { get; set; }

        /// <summary>
        /// Gets or sets the y coordinate inside the distorted image where the source rectangle begins.
        /// </summary>
        public int SourceRowInPixel { get; set; }

        /// <summary>
        /// Gets or sets the width of the source in pixel.
        /// </summary>
        public int SourceWidthInPixel { get; set; }

        /// <summary>
        /// Gets or sets the height of the source in pixel.
        /// </summary>
        public int SourceHeightInPixel { get; set; }

        /// <summary>
        /// Gets or sets the height of the distorted image in pixel.
        /// </summary>
        public int ImageHeight { get; set; }

        /// <summary>
        /// Gets or sets the width of the distorted image in pixel.
        /// </summary>
        public int ImageWidth { get; set; }

        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // The output order is source width, height, column, row, then image width and height,
            // which differs from the constructor argument order.
            return string.Join(
                ", ",
                new string[]
                {
                    SourceWidthInPixel.ToString(CultureInfo.InvariantCulture),
                    SourceHeightInPixel.ToString(CultureInfo.InvariantCulture),
                    SourceColumnInPixel.ToString(CultureInfo.InvariantCulture),
                    SourceRowInPixel.ToString(CultureInfo.InvariantCulture),
                    ImageWidth.ToString(CultureInfo.InvariantCulture),
                    ImageHeight.ToString(CultureInfo.InvariantCulture)
                });
        }
    }
}
