// Stand-in for the Brimeto SSI SDK vision types (Brimeto.Ssi.Interfaces.Vision.*): cameras, the video feature,
// capture parameters, captured images and their properties. The properties are the spatial-imaging contracts of 001.
using System;
using System.Collections.Generic;
using System.IO;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Image;

namespace Brimeto.Ssi.Interfaces.Vision
{
    public enum CameraInformation { Main }

    public interface ISsiVision
    {
        bool HasCamera(CameraInformation camera);
        ICamera GetCamera(CameraInformation camera);
        IEnumerable<CameraInformation> ListAvailableCameras();
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Camera
{
    public enum CameraFeatureType { Video }

    public interface ICamera
    {
        T GetFeature<T>(CameraFeatureType type) where T : class;
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.CaptureParameter
{
    public enum CaptureParameterType { VideoDigitalZoom }

    public interface ICaptureParameter { }

    public interface ICaptureParameterVideoDigitalZoom : Video.IVideoCaptureParameter
    {
        int NumberOfSteps { get; }
        int ZoomStep { get; set; }
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Video
{
    public enum StreamingState { Stopped, Active }

    public interface IVideoCaptureParameter : ICaptureParameter { }

    public class VideoStreamingUpdateEventArgs : EventArgs
    {
        public VideoStreamingUpdateEventArgs(IImagePropertyCapture image)
        {
            Image = image;
        }

        public IImagePropertyCapture Image { get; }
    }

    public interface ICameraFeatureVideo
    {
        event EventHandler<VideoStreamingUpdateEventArgs> VideoUpdate;
        StreamingState VideoStreamingState { get; }
        IEnumerable<CaptureParameterType> ListSupportedCaptureParameterTypes();
        ICaptureParameter CreateCaptureParameter(CaptureParameterType type);
        void StartVideo(IEnumerable<IVideoCaptureParameter> parameters);
        void StopVideo();
        IAsyncResult BeginChangeVideo(IEnumerable<IVideoCaptureParameter> parameters, AsyncCallback callback, object state);
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Image
{
    using Brimeto.Ssi.Interfaces.Vision.Property;

    public enum CaptureType { Image }

    public interface IImagePropertyCapture
    {
        CaptureType CaptureType { get; }
        T GetProperty<T>(ImagePropertyType type) where T : class;
    }

    public interface IImageCapture : IImagePropertyCapture
    {
        Stream Stream { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Vision.Property
{
    public enum ImagePropertyType
    {
        Intrinsic,
        Distortion,
        IntrinsicImage,
        CameraRelativeToTelescope,
        TelescopeRelativeToInstrument,
        EdmRelativeToTelescope,
        CameraSpecs
    }

    public interface IImagePropertyIntrinsic : IIntrinsicProperty { }
    public interface IImagePropertyIntrinsicDistortion : IIntrinsicDistortionProperty { }
    public interface IImagePropertyIntrinsicImage : IImageProperty { }
    public interface IImagePropertyExtrinsicCameraRelativeToTelescope : IExtrinsicCameraRelativeToTelescopeProperty { }
    public interface IImagePropertyExtrinsicTelescopeRelativeToInstrument : IExtrinsicTelescopeRelativeToInstrumentProperty { }
    public interface IImagePropertyExtrinsicEdmRelativeToTelescope : IExtrinsicEdmRelativeToTelescopeProperty { }
    public interface IImagePropertyCameraSpecs : ICameraProperty { }
}
