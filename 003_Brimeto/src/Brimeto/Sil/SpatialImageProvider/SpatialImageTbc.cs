/*
 * Builds a camera model from calibration and pose property objects and converts between 3D points,
 * survey angles and image positions given as fractions of the output image size. The constructors
 * fold intrinsics, lens distortion, cropping and the camera, telescope and EDM poses into one
 * RDImage plus two optional EDM fields, and this class assigns its fields only there. Forward
 * projection sends a point through RDImage to a pixel and then divides by the output size. Reverse
 * projection scales back to pixels, asks RDImage for a ray from the lens, and intersects that ray
 * with a sphere around the coordinate origin. GetProperty rebuilds property objects from the
 * stored model.
 */
namespace Brimeto.Sil.SpatialImageProvider
{
    /// <summary>
    /// Spatial Image implemented by TBC.
    /// </summary>
    internal class SpatialImageTbc : Brimeto.Sil.Interfaces.ISpatialImage
    {
        /// <summary>
        /// Holds the camera, lens, cropping window and telescope pose; every projection method and
        /// GetProperty read from it.
        /// </summary>
        private readonly Brimeto.Vce.Data.RawData.RDImage _image;
        /// <summary>
        /// Set only by the constructor that takes an EDM property, and only when that property is
        /// non-null; otherwise left unassigned.
        /// </summary>
        private readonly Brimeto.Vce.Geometry.BiVector3D _edmRotation;
        private readonly Brimeto.Vce.Geometry.Vector3D _edmTranslation;

        /// <summary>
        /// Builds the camera model through the six-argument constructor first, then adds the
        /// optional EDM pose used by GetTelescopeBeam and by the EDM branch of GetProperty.
        /// </summary>
        public SpatialImageTbc(
            Brimeto.Contracts.SpatialImaging.IIntrinsicProperty intrinsic,
            Brimeto.Contracts.SpatialImaging.IIntrinsicDistortionProperty distortion,
            Brimeto.Contracts.SpatialImaging.IImageProperty cropping,
            Brimeto.Contracts.SpatialImaging.IExtrinsicCameraRelativeToTelescopeProperty cameraRelativeToTelescope,
            Brimeto.Contracts.SpatialImaging.IExtrinsicTelescopeRelativeToInstrumentProperty telescopeRelativeToInstrument,
            Brimeto.Contracts.SpatialImaging.IExtrinsicEdmRelativeToTelescopeProperty edmRelativeToTelescope,
            Brimeto.Contracts.SpatialImaging.ICameraProperty cameraProperty)
            : this(intrinsic, distortion, cropping, cameraRelativeToTelescope, telescopeRelativeToInstrument, cameraProperty)
        {
            if (edmRelativeToTelescope != null)
            {
                this._edmRotation = new Brimeto.Vce.Geometry.BiVector3D(edmRelativeToTelescope.EdmRotationX, edmRelativeToTelescope.EdmRotationY, edmRelativeToTelescope.EdmRotationZ);
                this._edmTranslation = new Brimeto.Vce.Geometry.Vector3D(edmRelativeToTelescope.EdmPositionX, edmRelativeToTelescope.EdmPositionY, edmRelativeToTelescope.EdmPositionZ);
            }
        }

        /// <summary>
        /// Only intrinsic and cameraRelativeToTelescope are required; every other null argument is
        /// replaced by a default before the model is built.
        /// </summary>
        public SpatialImageTbc(
            Brimeto.Contracts.SpatialImaging.IIntrinsicProperty intrinsic,
            Brimeto.Contracts.SpatialImaging.IIntrinsicDistortionProperty distortion,
            Brimeto.Contracts.SpatialImaging.IImageProperty cropping,
            Brimeto.Contracts.SpatialImaging.IExtrinsicCameraRelativeToTelescopeProperty cameraRelativeToTelescope,
            Brimeto.Contracts.SpatialImaging.IExtrinsicTelescopeRelativeToInstrumentProperty telescopeRelativeToInstrument,
            Brimeto.Contracts.SpatialImaging.ICameraProperty cameraProperty)
        {
            // The width, height and principal point come from intrinsic and the camera pose from
            // cameraRelativeToTelescope, so neither has a default.
            if (intrinsic == null) { throw new System.ArgumentNullException("intrinsic"); }
            if (cameraRelativeToTelescope == null) { throw new System.ArgumentNullException("cameraRelativeToTelescope"); }

            distortion = distortion ?? new Brimeto.Sil.Interfaces.IntrinsicDistortionProperty();
            // The default window starts at source pixel (0,0) and covers the whole sensor, with
            // the output size equal to the sensor size; for a 4000 by 3000 sensor that is
            // ImageProperty(0, 0, 4000, 3000, 4000, 3000).
            cropping = cropping ?? new Brimeto.Sil.Interfaces.ImageProperty(0, 0, intrinsic.WidthInPixel, intrinsic.HeightInPixel, intrinsic.WidthInPixel, intrinsic.HeightInPixel);
            telescopeRelativeToInstrument = telescopeRelativeToInstrument ?? new Brimeto.Sil.Interfaces.ExtrinsicTelescopeRelativeToInstrumentProperty();
            // With no camera property the pixel size is 0.
            cameraProperty = cameraProperty ?? new Brimeto.Sil.Interfaces.CameraProperty(0);

            // Translation and rotation of telescope relative to instrument
            Brimeto.Vce.Geometry.Vector3D translation = new Brimeto.Vce.Geometry.Vector3D(telescopeRelativeToInstrument.PositionX, telescopeRelativeToInstrument.PositionY, telescopeRelativeToInstrument.PositionZ);
            Brimeto.Vce.Geometry.BiVector3D rotation = new Brimeto.Vce.Geometry.BiVector3D(telescopeRelativeToInstrument.RotationX, telescopeRelativeToInstrument.RotationY, telescopeRelativeToInstrument.RotationZ);

            // Calibration
            Brimeto.Vce.Geometry.OpticLens.LensType type = MapInputLensType(distortion.Lens);
            // The symmetric terms sit at indexes 3, 5, 7 and 9 and all other slots are 0;
            // GetProperty reads those same four indexes back. A lens type other than
            // QuadraticRadial or FisheyeIso makes MapInputLensType throw, so construction fails.
            Brimeto.Vce.Geometry.OpticLens lens = new Brimeto.Vce.Geometry.OpticLens(type,
                new double[]
                {
                    0, 0, 0, distortion.Symmetric2, 0, distortion.Symmetric4, 0, distortion.Symmetric6, 0, distortion.Symmetric8
                },
                new Brimeto.Vce.Geometry.BiVector3D(distortion.AsymmetricRow, distortion.AsymmetricCol, 0),
                distortion.AngularMagnification);

            // The principal point is stored negated, with the row in X, the column in Y and the
            // principal distance in Z; PrincipalPointPixel and GetProperty undo this with
            // Math.Abs, which gives back the input only when it was non-negative.
            Brimeto.Vce.Data.RawData.RDCamera camera = new Brimeto.Vce.Data.RawData.RDCamera
            {
                Optics = lens,
                MaxColumns = intrinsic.WidthInPixel,
                MaxRows = intrinsic.HeightInPixel,
                PixelSize = cameraProperty.PixelSize,
                PrincipalCenterPixels = new Brimeto.Vce.Geometry.Vector3D(
                    -intrinsic.PrincipalPointRowInPixel,
                    -intrinsic.PrincipalPointColumnInPixel,
                    -intrinsic.PrincipalDistanceInPixel),
                BiVectorAngle = new Brimeto.Vce.Geometry.BiVector3D(cameraRelativeToTelescope.CameraRotationX, cameraRelativeToTelescope.CameraRotationY, cameraRelativeToTelescope.CameraRotationZ),
                VectorOffset = new Brimeto.Vce.Geometry.Vector3D(cameraRelativeToTelescope.CameraPositionX, cameraRelativeToTelescope.CameraPositionY, cameraRelativeToTelescope.CameraPositionZ)
            };

            // The telescope pose goes to the RDImage constructor, while the source window and
            // output size come from cropping.
            this._image = new Brimeto.Vce.Data.RawData.RDImage(translation, rotation)
            {
                Camera = camera,
                HeightPixels = cropping.ImageHeight,
                WidthPixels = cropping.ImageWidth,
                SourceRow = cropping.SourceRowInPixel,
                SourceColumn = cropping.SourceColumnInPixel,
                SourceHeight = cropping.SourceHeightInPixel,
                SourceWidth = cropping.SourceWidthInPixel
            };
        }

        /// <summary>
        /// Shortcut with no distortion, cropping, telescope pose or camera property, so all of them
        /// take the defaults set in the main constructor, and the EDM fields stay unset.
        /// </summary>
        public SpatialImageTbc(
            Brimeto.Contracts.SpatialImaging.IIntrinsicProperty intrinsic,
            Brimeto.Contracts.SpatialImaging.IExtrinsicCameraRelativeToTelescopeProperty cameraRelativeToTelescope)
            : this(intrinsic, null, null, cameraRelativeToTelescope, null, null)
        {

        }

        /// <summary>
        /// Yields seven concrete property types in a fixed order, each matching one branch of
        /// GetProperty.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Type> ListPropertyTypes
        {
            get
            {
                yield return typeof(Brimeto.Sil.Interfaces.IntrinsicProperty);
                yield return typeof(Brimeto.Sil.Interfaces.IntrinsicDistortionProperty);
                yield return typeof(Brimeto.Sil.Interfaces.ImageProperty);
                yield return typeof(Brimeto.Sil.Interfaces.ExtrinsicCameraRelativeToTelescopeProperty);
                yield return typeof(Brimeto.Sil.Interfaces.ExtrinsicTelescopeRelativeToInstrumentProperty);
                yield return typeof(Brimeto.Sil.Interfaces.ExtrinsicEdmRelativeToTelescopeProperty);
                yield return typeof(Brimeto.Sil.Interfaces.CameraProperty);
            }
        }

        /// <summary>
        /// The pixel from AngleToPixel holds the row in X and the column in Y;
        /// ImageToNormalizedPixel turns both into fractions of the output size.
        /// </summary>
        public void PointToPixel(double x, double y, double z, out double normalizedColumn, out double normalizedRow)
        {
            Brimeto.Vce.Geometry.Vector3D pixel = this._image.AngleToPixel(new Brimeto.Vce.Geometry.Vector3D(x, y, z));

            this.ImageToNormalizedPixel(pixel, out normalizedColumn, out normalizedRow);
        }

        /// <summary>
        /// Same as PointToPixel except that RDImage.AngleToPixelExtrapolated does the projection.
        /// </summary>
        public void PointToPixelExtrapolated(double x, double y, double z, out double normalizedColumn, out double normalizedRow)
        {
            Brimeto.Vce.Geometry.Vector3D pixel = this._image.AngleToPixelExtrapolated(new Brimeto.Vce.Geometry.Vector3D(x, y, z));

            this.ImageToNormalizedPixel(pixel, out normalizedColumn, out normalizedRow);
        }

        /// <summary>
        /// Scales the fractions to output pixels, gets the ray direction from RDImage and the lens
        /// position as its start, and returns where the ray meets a sphere of radius
        /// distanceToSubjectInMeter around the origin.
        /// </summary>
        public void PixelToPoint(double normalizedColumn, double normalizedRow, double distanceToSubjectInMeter, out double x, out double y, out double z)
        {
            Brimeto.Vce.Geometry.Vector3D pixel = this.NormalizedToImagePixel(normalizedColumn, normalizedRow);

            Brimeto.Vce.Geometry.Vector3D direction = this._image.PixelToAngle(pixel);

            Brimeto.Vce.Geometry.Vector3D position = this._image.LensPosition();
            Brimeto.Vce.Geometry.Vector3D point = CalculateVectorSphereIntersection(position, direction, distanceToSubjectInMeter);

            x = point.X;
            y = point.Y;
            z = point.Z;
        }

        /// <summary>
        /// Intersect the Vector (pos, dir) with a sphere of radius distance.
        /// </summary>
        /// <param name="pos">Origin of the vector</param>
        /// <param name="dir">Direction of the vector</param>
        /// <param name="radius">Radius of the sphere</param>
        private static Brimeto.Vce.Geometry.Vector3D CalculateVectorSphereIntersection(Brimeto.Vce.Geometry.Vector3D pos, Brimeto.Vce.Geometry.Vector3D dir, double radius)
        {
            // For a unit-length dir, solving |pos + t·dir| = radius gives t = −(pos·dir) ±
            // sqrt((pos·dir)² − |pos|² + radius²); a is the first term, b the squared dot product,
            // c = |pos|² and d = radius².
            double a = -(pos.X * dir.X) - pos.Y * dir.Y - pos.Z * dir.Z;
            double b = System.Math.Pow((pos.X * dir.X + pos.Y * dir.Y + pos.Z * dir.Z), 2);
            double c = (pos.X * pos.X + pos.Y * pos.Y + pos.Z * pos.Z);
            double d = radius * radius;
            // If the ray misses the sphere, b − c + d is negative and Math.Sqrt returns NaN, so
            // the returned point is NaN.
            double root = System.Math.Sqrt(b - c + d);
            // Takes the larger root, the crossing ahead of pos. Example: pos (1,0,0), dir (0,1,0),
            // radius 5 gives a = 0, root = √24 ≈ 4.899 and point (1, 4.899, 0), whose length is 5.
            double dist = a + root;

            return (pos + dist * dir);
        }

        /// <summary>
        /// Finds the 3D point at the given distance with PixelToPoint, then converts it to
        /// horizontal and vertical angles with SurveyAngles.PointToAngles.
        /// </summary>
        public void PixelToAngles(double normalizedColumn, double normalizedRow, double distanceToSubject, out double ha, out double va)
        {
            double px, py, pz;
            this.PixelToPoint(normalizedColumn, normalizedRow, distanceToSubject, out px, out py, out pz);

            double dist;
            Brimeto.Sil.Interfaces.SurveyAngles.PointToAngles(px, py, pz, out ha, out va, out dist);

            /* Fix azimuth issue due to rotation transform */
            double matrix = this._image.Rotation.MatrixCCW[2, 2];
            // A negative [2,2] element of the image rotation matrix marks a reversed result, and
            // both angles are adjusted.
            bool resultInReverse = matrix < 0;
            if (resultInReverse)
            {
                // Turns the horizontal angle by half a turn and keeps it in range: 0.5 becomes 0.5
                // + π ≈ 3.642, and 4.0 becomes 4.0 − π ≈ 0.858.
                ha = ha < System.Math.PI
                    ? ha + System.Math.PI
                    : ha - System.Math.PI;
                // Mirrors the vertical angle about a full turn: 1.2 becomes 2π − 1.2 ≈ 5.083.
                va = 2 * System.Math.PI - va;
            }
        }

        /// <summary>
        /// Same first steps as PixelToPoint, but returns the ray start and direction without the
        /// sphere intersection, so the caller can intersect it with any surface.
        /// </summary>
        public void PixelToDirection(double normalizedColumn, double normalizedRow, out double lensPosX, out double lensPosY, out double lensPosZ, out double pixelDirX, out double pixelDirY, out double pixelDirZ)
        {
            Brimeto.Vce.Geometry.Vector3D pixel = this.NormalizedToImagePixel(normalizedColumn, normalizedRow);

            Brimeto.Vce.Geometry.Vector3D direction = this._image.PixelToAngle(pixel);
            Brimeto.Vce.Geometry.Vector3D position = this._image.LensPosition();

            lensPosX = position.X;
            lensPosY = position.Y;
            lensPosZ = position.Z;
            pixelDirX = direction.X;
            pixelDirY = direction.Y;
            pixelDirZ = direction.Z;
        }

        public void PrincipalPointPixel(out double normalizedColumn, out double normalizedRow)
        {
            // Unlike ImageToNormalizedPixel, this normalizes against the source window. Example:
            // principal column 1296, SourceColumn 0 and SourceWidth 2592 give 0.5.
            normalizedColumn = (System.Math.Abs(this._image.Camera.PrincipalCenterPixels.Y) - this._image.SourceColumn) / this._image.SourceWidth;
            normalizedRow = (System.Math.Abs(this._image.Camera.PrincipalCenterPixels.X) - this._image.SourceRow) / this._image.SourceHeight;
        }

        /// <summary>
        /// Uses a fixed slope distance of 100000 so the beam point lies far along the EDM
        /// direction.
        /// </summary>
        public void GetTelescopeBeam(out double normalizedColumn, out double normalizedRow)
        {
            this.GetTelescopeBeam(out normalizedColumn, out normalizedRow, 100000);
        }

        public void GetTelescopeBeam(out double normalizedColumn, out double normalizedRow, double slopeDistance)
        {
            // Get the rotated edm beam direction
            Brimeto.Vce.Geometry.Spinor3D beam = new Brimeto.Vce.Geometry.Spinor3D(this._edmRotation);
            // The beam starts as (0, slopeDistance, 0) and is turned by the EDM rotation; the EDM
            // translation is not applied here.
            Brimeto.Vce.Geometry.Vector3D rotatedBeam = beam.RotateCCW(new Brimeto.Vce.Geometry.Vector3D(0, slopeDistance, 0));

            // Calulcate and project the point to image
            Brimeto.Vce.Geometry.Vector3D point = this._image.TelescopePosition + this._image.Rotation.RotateCCW(rotatedBeam);
            // The beam point is turned by the image rotation and offset by the telescope position
            // before it is projected like any other point.
            this.PointToPixel(point.X, point.Y, point.Z, out normalizedColumn, out normalizedRow);
        }

        /// <summary>
        /// Both field-of-view values are read straight from RDImage.
        /// </summary>
        public double HorizontalFieldOfViewInRadian()
        {
            return this._image.HzAperture;
        }

        public double VerticalFieldOfViewInRadian()
        {
            return this._image.VtAperture;
        }

        /// <summary>
        /// T may be a concrete property class or its contract interface; the cast through object is
        /// needed because a built instance cannot be cast straight to a generic T.
        /// </summary>
        public T GetProperty<T>() where T : Brimeto.Contracts.SpatialImaging.ISpatialImagingProperty
        {
            if (typeof(T) == typeof(Brimeto.Sil.Interfaces.IntrinsicProperty) || typeof(T) == typeof(Brimeto.Contracts.SpatialImaging.IIntrinsicProperty))
            {
                // Math.Abs undoes the negation applied when the camera was built, and Y, X and Z
                // go out as principal column, row and distance.
                return (T)(object)new Brimeto.Sil.Interfaces.IntrinsicProperty(this._image.Camera.MaxColumns, this._image.Camera.MaxRows, System.Math.Abs(this._image.Camera.PrincipalCenterPixels.Y), System.Math.Abs(this._image.Camera.PrincipalCenterPixels.X), System.Math.Abs(this._image.Camera.PrincipalCenterPixels.Z));
            }
            else if (typeof(T) == typeof(Brimeto.Sil.Interfaces.IntrinsicDistortionProperty) || typeof(T) == typeof(Brimeto.Contracts.SpatialImaging.IIntrinsicDistortionProperty))
            {
                // Symmetric terms come from indexes 3, 5, 7 and 9, the positions filled in the
                // constructor.
                return (T)(object)new Brimeto.Sil.Interfaces.IntrinsicDistortionProperty(
                    MapOutputLensType(this._image.Camera.Optics.Type),
                    this._image.Camera.Optics.AngularMagnification,
                    this._image.Camera.Optics.LensDistortion[3],
                    this._image.Camera.Optics.LensDistortion[5],
                    this._image.Camera.Optics.LensDistortion[7],
                    this._image.Camera.Optics.LensDistortion[9],
                    this._image.Camera.Optics.DecenteringAngle.f,
                    this._image.Camera.Optics.DecenteringAngle.g);
            }
            else if (typeof(T) == typeof(Brimeto.Sil.Interfaces.ImageProperty) || typeof(T) == typeof(Brimeto.Contracts.SpatialImaging.IImageProperty))
            {
                return (T)(object)new Brimeto.Sil.Interfaces.ImageProperty(
                    this._image.SourceColumn,
                    this._image.SourceRow,
                    this._image.SourceWidth,
                    this._image.SourceHeight,
                    this._image.WidthPixels,
                    this._image.HeightPixels);
            }
            else if (typeof(T) == typeof(Brimeto.Sil.Interfaces.ExtrinsicCameraRelativeToTelescopeProperty) || typeof(T) == typeof(Brimeto.Contracts.SpatialImaging.IExtrinsicCameraRelativeToTelescopeProperty))
            {
                // The position comes from Camera.LensPosition() and not from the VectorOffset set
                // in the constructor.
                Brimeto.Vce.Geometry.Vector3D position = this._image.Camera.LensPosition();
                return (T)(object)new Brimeto.Sil.Interfaces.ExtrinsicCameraRelativeToTelescopeProperty(position.X, position.Y, position.Z, this._image.Camera.BiVectorAngle.X, this._image.Camera.BiVectorAngle.Y, this._image.Camera.BiVectorAngle.Z);
            }
            else if (typeof(T) == typeof(Brimeto.Sil.Interfaces.ExtrinsicTelescopeRelativeToInstrumentProperty) || typeof(T) == typeof(Brimeto.Contracts.SpatialImaging.IExtrinsicTelescopeRelativeToInstrumentProperty))
            {
                // The pose comes from RDImage's TelescopePosition and Orientation.
                Brimeto.Vce.Geometry.Vector3D translation = this._image.TelescopePosition;
                return (T)(object)new Brimeto.Sil.Interfaces.ExtrinsicTelescopeRelativeToInstrumentProperty(translation.X, translation.Y, translation.Z, this._image.Orientation.X, this._image.Orientation.Y, this._image.Orientation.Z);
            }
            else if (typeof(T) == typeof(Brimeto.Sil.Interfaces.ExtrinsicEdmRelativeToTelescopeProperty) || typeof(T) == typeof(Brimeto.Contracts.SpatialImaging.IExtrinsicEdmRelativeToTelescopeProperty))
            {
                // Reads the EDM fields, which are unset unless an EDM property was passed to the
                // constructor.
                Brimeto.Vce.Geometry.Vector3D translation = this._edmTranslation;
                return (T)(object)new Brimeto.Sil.Interfaces.ExtrinsicEdmRelativeToTelescopeProperty(translation.X, translation.Y, translation.Z, this._edmRotation.X, this._edmRotation.Y, this._edmRotation.Z);
            }
            else if (typeof(T) == typeof(Brimeto.Sil.Interfaces.CameraProperty) || typeof(T) == typeof(Brimeto.Contracts.SpatialImaging.ICameraProperty))
            {
                return (T)(object)new Brimeto.Sil.Interfaces.CameraProperty(this._image.Camera.PixelSize);
            }
            // Any other property type returns default(T), which is null for reference types.
            return default(T);
        }

        /// <summary>
        /// Supports only two contract lens types; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static Brimeto.Vce.Geometry.OpticLens.LensType MapInputLensType(Brimeto.Contracts.SpatialImaging.LensType type)
        {
            switch (type)
            {
                case Brimeto.Contracts.SpatialImaging.LensType.QuadraticRadial:
                    return Brimeto.Vce.Geometry.OpticLens.LensType.Even;

                case Brimeto.Contracts.SpatialImaging.LensType.FisheyeIso:
                    return Brimeto.Vce.Geometry.OpticLens.LensType.Iso;

                default:
                    throw new System.ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Maps both None and Even to QuadraticRadial, so a lens stored as None is reported as
        /// QuadraticRadial.
        /// </summary>
        private static Brimeto.Contracts.SpatialImaging.LensType MapOutputLensType(Brimeto.Vce.Geometry.OpticLens.LensType type)
        {
            switch (type)
            {
                case Brimeto.Vce.Geometry.OpticLens.LensType.None:
                    return Brimeto.Contracts.SpatialImaging.LensType.QuadraticRadial;
                case Brimeto.Vce.Geometry.OpticLens.LensType.Even:
                    return Brimeto.Contracts.SpatialImaging.LensType.QuadraticRadial;

                case Brimeto.Vce.Geometry.OpticLens.LensType.Iso:
                    return Brimeto.Contracts.SpatialImaging.LensType.FisheyeIso;

                default:
                    throw new System.ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Scales fractions of the output size to pixels in RDImage's layout, row in X and column
        /// in Y. Example: 0.25 on a 2000-pixel-wide image gives column 500.
        /// </summary>
        private Brimeto.Vce.Geometry.Vector3D NormalizedToImagePixel(double normalizedColumn, double normalizedRow)
        {
            double row = normalizedRow * this._image.HeightPixels;
            double col = normalizedColumn * this._image.WidthPixels;

            return new Brimeto.Vce.Geometry.Vector3D(row, col, 0);
        }

        /// <summary>
        /// The inverse of NormalizedToImagePixel: column 500 on a 2000-pixel-wide image gives 0.25;
        /// values outside 0 to 1 mean a pixel outside the output image.
        /// </summary>
        private void ImageToNormalizedPixel(Brimeto.Vce.Geometry.Vector3D imagePixel, out double normalizedColumn, out double normalizedRow)
        {
            normalizedColumn = imagePixel.Y / this._image.WidthPixels;
            normalizedRow = imagePixel.X / this._image.HeightPixels;
        }

    } // class SpatialImageTbc
}
