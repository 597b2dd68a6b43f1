using System;
using System.Globalization;
using Brimeto.Contracts.SpatialImaging;

namespace Brimeto.Sil.Interfaces
{
    /// <summary>
    /// Defines the extrinsic (outer orientation) of the telescope with respect to the instrument coordinate system.
    /// </summary>
    public class ExtrinsicTelescopeRelativeToInstrumentProperty : IExtrinsicTelescopeRelativeToInstrumentProperty 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtrinsicTelescopeRelativeToInstrumentProperty"/> class.
        /// </summary>
        /// <param name="positionX">
        /// x Position of the telescope with respect to the instrument coordinate system.
        /// </param>
        /// <param name="positionY">
        /// y Position of the telescope with respect to the instrument coordinate system.
        /// </param>
        /// <param name="positionZ">
        /// z Position of the telescope with respect to the instrument coordinate system.
        /// </param>
        /// <param name="rotationX">
        /// Angle of rotation around the x axis of the telescope coordinate system with respect to the instruments
        /// coordinate system.
        /// </param>
        /// <param name="rotationY">
        /// Angle of rotation around the y axis of the telescope coordinate system with respect to the instruments
        /// coordinate system.
        /// </param>
        /// <param name="rotationZ">
        /// Angle of rotation around the z axis of the telescope coordinate system with respect to the instruments
        /// coordinate system.
        /// </param>
        public ExtrinsicTelescopeRelativeToInstrumentProperty(            
            double positionX,
            double positionY,
            double positionZ,
            double rotationX,
            double rotationY,
            double rotationZ)
        {
            // Values are stored as given. The stated [0,360) rotation range is neither enforced
            // nor normalized here or by the setters.
            PositionX = positionX;
            PositionY = positionY;
            PositionZ = positionZ;
            RotationX = rotationX;
            RotationY = rotationY;
            RotationZ = rotationZ;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtrinsicTelescopeRelativeToInstrumentProperty"/> class.
        /// </summary>
        public ExtrinsicTelescopeRelativeToInstrumentProperty()
            :
                this(0d, 0d, 0d, 0d, 0d, 0d) 
        {
        }

        #region Our properties

        /// <summary>
        /// Gets or sets the X position of the telescope with respect to the instrument coordinate system.
        /// </summary>
        public double PositionX { get; set; }

        /// <summary>
        /// Gets or sets the Y position of the telescope with respect to the instrument coordinate system.
        /// </summary>
        public double PositionY { get; set; }

        /// <summary>
        /// Gets or sets the Z position of the telescope with respect to the instrument coordinate system.
        /// </summary>
        public double PositionZ { get; set; }

        /// <summary>
        /// Gets or sets the angle of rotation around the X axis of the telescope coordinate system with respect to the 
        /// instruments coordinate
        /// system.
        /// </summary>
        /// <value>
        /// Defined in the interval [0,360)
        /// </value>
        public double RotationX { get; set; }

        /// <summary>
        /// Gets or sets the angle of rotation around the Y axis of the telescope coordinate system with respect to the 
        /// instruments coordinate system.
        /// </summary>
        /// <value>
        /// Defined in the interval [0,360)
        /// </value>
        public double RotationY { get; set; }

        /// <summary>
        /// Gets or sets the angle of rotation around the Z axis of the telescope coordinate system with respect to the 
        /// instruments coordinate system.
        /// </summary>
        /// <value>
        /// Defined in the interval  [0,360)
        /// </value>
        public double RotationZ { get; set; } 
        
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Output order is position X, Y, Z and then rotation X, Y, Z, formatted with invariant
            // culture.
            return string.Join(
                ", ",
                new string[]
                {
                    PositionX.ToString(CultureInfo.InvariantCulture),
                    PositionY.ToString(CultureInfo.InvariantCulture),
                    PositionZ.ToString(CultureInfo.InvariantCulture),
                    RotationX.ToString(CultureInfo.InvariantCulture),
                    RotationY.ToString(CultureInfo.InvariantCulture),
                    RotationZ.ToString(CultureInfo.InvariantCulture)
                });
        }
    }
}
