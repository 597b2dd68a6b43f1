using System;
using System.Globalization;
using Brimeto.Contracts.SpatialImaging;

namespace Brimeto.Sil.Interfaces
{
    /// <summary>
    /// Defines the extrinsic (outer orientation) of the edm with respect to the telescope coordinate system.
    /// </summary>
    public class ExtrinsicEdmRelativeToTelescopeProperty : IExtrinsicEdmRelativeToTelescopeProperty 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtrinsicEdmRelativeToTelescopeProperty"/> class.
        /// </summary>
        /// <param name="edmPositionX">
        /// x Position of the edm with respect to the telescope coordinate system.
        /// </param>
        /// <param name="edmPositionY">
        /// y Position of the edm with respect to the telescope coordinate system.
        /// </param>
        /// <param name="edmPositionZ">
        /// z Position of the edm with respect to the telescope coordinate system.
        /// </param>
        /// <param name="edmRotationX">
        /// Angle of rotation around the x axis of the edm coordinate system with respect to the telescope 
        /// coordinate system.
        /// </param>
        /// <param name="edmRotationY">
        /// Angle of rotation around the y axis of the edm coordinate system with respect to the telescope 
        /// coordinate system.
        /// </param>
        /// <param name="edmRotationZ">
        /// Angle of rotation around the z axis of the edm coordinate system with respect to the telescope 
        /// coordinate system.
        /// </param>
        public ExtrinsicEdmRelativeToTelescopeProperty(            
            double edmPositionX,
            double edmPositionY,
            double edmPositionZ,
            double edmRotationX,
            double edmRotationY,
            double edmRotationZ)
        {
            // Values are stored as given. The stated [0,360) range for the rotations is not
            // enforced here or in the setters, so values outside it pass through unchanged.
            EdmPositionX = edmPositionX;
            EdmPositionY = edmPositionY;
            EdmPositionZ = edmPositionZ;
            EdmRotationX = edmRotationX;
            EdmRotationY = edmRotationY;
            EdmRotationZ = edmRotationZ;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtrinsicEdmRelativeToTelescopeProperty"/> class.
        /// </summary>
        public ExtrinsicEdmRelativeToTelescopeProperty()
            :
                this(0d, 0d, 0d, 0d, 0d, 0d) 
        {
        }

        #region Our properties

        /// <summary>
        /// Gets or sets the X position of the edm with respect to the telescope coordinate system.
        /// </summary>
        public double EdmPositionX { get; set; }

        /// <summary>
        /// Gets or sets the Y position of the edm with respect to the telescope coordinate system.
        /// </summary>
        public double EdmPositionY { get; set; }

        /// <summary>
        /// Gets or sets the Z position of the edm with respect to the telescope coordinate system.
        /// </summary>
        public double EdmPositionZ { get; set; }

        /// <summary>
        /// Gets or sets the angle of rotation around the X axis of the edm coordinate system with respect to the telescope
        /// coordinate system.
        /// </summary>
        /// <value>
        /// Defined in the interval [0,360)
        /// </value>
        public double EdmRotationX { get; set; }

        /// <summary>
        /// Gets or sets the angle of rotation around the Y axis of the edm coordinate system with respect to the telescope
        /// coordinate system.
        /// </summary>
        /// <value>
        /// Defined in the interval [0,360)
        /// </value>
        public double EdmRotationY { get; set; }

        /// <summary>
        /// Gets or sets the angle of rotation around the Z axis of the edm coordinate system with respect to the telescope
        /// coordinate system.
        /// </summary>
        /// <value>
        /// Defined in the interval [0,360)
        /// </value>
        public double EdmRotationZ { get; set; } 
       
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Positions come first, then rotations about X, Y and Z, formatted with invariant
            // culture so the separator is always a point.
            return string.Join(
                ", ",
                new string[]
                {
                    EdmPositionX.ToString(CultureInfo.InvariantCulture),
                    EdmPositionY.ToString(CultureInfo.InvariantCulture),
                    EdmPositionZ.ToString(CultureInfo.InvariantCulture),
                    EdmRotationX.ToString(CultureInfo.InvariantCulture),
                    EdmRotationY.ToString(CultureInfo.InvariantCulture),
                    EdmRotationZ.ToString(CultureInfo.InvariantCulture)
                });
        }
    }
}
