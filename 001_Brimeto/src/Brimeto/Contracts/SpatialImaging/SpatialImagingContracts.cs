/*
 * Defines the lens model and the property contracts that describe a spatial image, with no
 * behaviour of their own. Every property derives from ISpatialImagingProperty. The intrinsic and
 * camera-to-telescope extrinsic properties derive from it directly. The distortion, image, camera,
 * telescope-to-instrument and EDM properties go through IOptionalSpatialImagingProperty, which
 * marks them as ones an image may be created without.
 */
namespace Brimeto.Contracts.SpatialImaging
{
    /// <summary>Lens model of a camera. A rectilinear lens is a quadratic radial lens with zero coefficients.</summary>
    public enum LensType
    {
        QuadraticRadial = 0,
        /// <summary>
        /// Shares the value 0 with QuadraticRadial, so the two names compare equal and cannot both
        /// be case labels in one switch, and Enum.ToString of 0 may return either name.
        /// </summary>
        Rectilinear = QuadraticRadial,
        /// <summary>
        /// FisheyeIso is the only lens type with a value of its own.
        /// </summary>
        FisheyeIso = 1
    }

    /// <summary>A property that describes a spatial image.</summary>
    public interface ISpatialImagingProperty
    {
    }

    /// <summary>A property that a spatial image may be created with or without.</summary>
    public interface IOptionalSpatialImagingProperty : ISpatialImagingProperty
    {
    }

    /// <summary>
    /// This one is required: it derives straight from the base property rather than the optional
    /// one.
    /// </summary>
    public interface IIntrinsicProperty : ISpatialImagingProperty
    {
        int WidthInPixel { get; }
        int HeightInPixel { get; }
        double PrincipalDistanceInPixel { get; }
        double PrincipalPointColumnInPixel { get; }
        double PrincipalPointRowInPixel { get; }
    }

    public interface IIntrinsicDistortionProperty : IOptionalSpatialImagingProperty
    {
        LensType Lens { get; }
        double AngularMagnification { get; }
        /// <summary>
        /// A lens of type QuadraticRadial with all four of these at zero is rectilinear, as the
        /// enum notes.
        /// </summary>
        double Symmetric2 { get; }
        double Symmetric4 { get; }
        double Symmetric6 { get; }
        double Symmetric8 { get; }
        double AsymmetricRow { get; }
        double AsymmetricCol { get; }
    }

    public interface IImageProperty : IOptionalSpatialImagingProperty
    {
        int SourceColumnInPixel { get; }
        int SourceRowInPixel { get; }
        int SourceWidthInPixel { get; }
        int SourceHeightInPixel { get; }
        int ImageHeight { get; }
        int ImageWidth { get; }
    }

    public interface ICameraProperty : IOptionalSpatialImagingProperty
    {
        double PixelSize { get; }
    }

    public interface IExtrinsicCameraRelativeToTelescopeProperty : ISpatialImagingProperty
    {
        double CameraPositionX { get; }
        double CameraPositionY { get; }
        double CameraPositionZ { get; }
        double CameraRotationX { get; }
        double CameraRotationY { get; }
        double CameraRotationZ { get; }
    }

    public interface IExtrinsicTelescopeRelativeToInstrumentProperty : IOptionalSpatialImagingProperty
    {
        double PositionX { get; }
        double PositionY { get; }
        double PositionZ { get; }
        double RotationX { get; }
        double RotationY { get; }
        double RotationZ { get; }
    }

    public interface IExtrinsicEdmRelativeToTelescopeProperty : IOptionalSpatialImagingProperty
    {
        double EdmPositionX { get; }
        double EdmPositionY { get; }
        double EdmPositionZ { get; }
        double EdmRotationX { get; }
        double EdmRotationY { get; }
        double EdmRotationZ { get; }
    }
}
