using System;
using System.Globalization;
using Brimeto.Contracts.SpatialImaging;

namespace Brimeto.Sil.Interfaces
{
    /// <summary>
    /// Defines the extrinsic (outer orientation) of the camera with respect to the telescope coordinate system.
    /// </summary>
    public class ExtrinsicCameraRelativeToTelescopeProperty : IExtrinsicCameraRelativeToTelescopeProperty 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtrinsicCameraRelativeToTelescopeProperty"/> class.
        /// </summary>
        /// <param name="cameraPositionX">
        /// x Position of the camera with respect to the telescope coordinate system.
        /// </param>
        /// <param name="cameraPositionY">
        /// y Position of the camera with respect to the telescope coordinate system.
        /// </param>
        /// <param name="cameraPositionZ">
        /// z Position of the camera with respect to the telescope coordinate system.
        /// </param>
        /// <param name="cameraRotationX">
        /// Angle of rotation around the x axis of the camera coordinate system with respect to the telescope
        /// coordinate system.
        /// </param>
        /// <param name="cameraRotationY">
        /// Angle of rotation around the y axis of the camera coordinate system with respect to the telescope
        /// coordinate system.
        /// </param>
        /// <param name="cameraRotationZ">
        /// Angle of rotation around the z axis of the camera coordinate system with respect to the telescope
        /// coordinate system.
        /// </param>
        public ExtrinsicCameraRelativeToTelescopeProperty(            
            double cameraPositionX,
            double cameraPositionY,
            double cameraPositionZ,
            double cameraRotationX,
            double cameraRotationY,
            double cameraRotationZ)
        {
            // Values are stored as given. The documented [0,360) rotation range is not normalized
            // or checked, either here or through the public setters.
            CameraPositionX = cameraPositionX;
            CameraPositionY = cameraPositionY;
            CameraPositionZ = cameraPositionZ;
            CameraRotationX = cameraRotationX;
            CameraRotationY = cameraRotationY;
            CameraRotationZ = cameraRotationZ;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtrinsicCameraRelativeToTelescopeProperty"/> class.
        /// </summary>
        public ExtrinsicCameraRelativeToTelescopeProperty()
            :
                this(0d, 0d, 0d, 0d, 0d, 0d) 
        {
        }

        #region Our properties
        
        /// <summary>
        /// Gets or sets the X position of the camera with respect to the telescope coordinate system.
        /// </summary>
        public double CameraPositionX { get; set; }

        /// <summary>
        /// Gets or sets the Y position of the camera with respect to the telescope coordinate system.
        /// </summary>
        public double CameraPositionY { get; set; }

        /// <summary>
        /// Gets or sets the Z position of the camera with respect to the telescope coordinate system.
        /// </summary>
        public double CameraPositionZ { get; set; }

        /// <summary>
        /// Gets or sets the angle of rotation around the X axis of the camera coordinate system with respect to the telescope
        /// coordinate system.
        /// </summary>
        /// <value>
        /// Defined in the interval [0,360)
        /// </value>
        public double CameraRotationX { get; set; }

        /// <summary>
        /// Gets or sets the angle of rotation around the Y axis of the camera coordinate system with respect to the telescope
        /// coordinate system.
        /// </summary>
        /// <value>
        /// Defined in the interval [0,360)
        /// </value>
        public double CameraRotationY { get; set; }

        /// <summary>
        /// Gets or sets the angle of rotation around the Z axis of the camera coordinate system with respect to the telescope
        /// coordinate system.
        /// </summary>
        /// <value>
        /// Defined in the interval [0,360)
        /// </value>
        public double CameraRotationZ { get; set; }
       
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Positions are written before rotations, each using invariant culture, in the same
            // order as the constructor arguments.
            return string.Join(
                ", ",
                new string[]
                {
                    CameraPositionX.ToString(CultureInfo.InvariantCulture),
                    CameraPositionY.ToString(CultureInfo.InvariantCulture),
                    CameraPositionZ.ToString(CultureInfo.InvariantCulture),
                    CameraRotationX.ToString(CultureInfo.InvariantCulture),
                    CameraRotationY.ToString(CultureInfo.InvariantCulture),
                    CameraRotationZ.ToString(CultureInfo.InvariantCulture)
                });
        }
    }
}
