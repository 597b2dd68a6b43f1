// Stand-in for the main camera of a Brimeto SSI total station: streams a blank placeholder frame on its own thread,
// with the image properties of the camera model; the telescope-to-instrument property follows the current pointing.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Brimeto.Sil.Interfaces;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Image;
using Brimeto.Ssi.Interfaces.Vision.Property;
using Brimeto.Ssi.Interfaces.Vision.Video;

namespace Brimeto.Ssi.Driver.SSeries
{
    internal class SimulatedCamera : ICamera, ICameraFeatureVideo
    {
        private const int Width = 640;
        private const int Height = 480;
        private const double PrincipalDistance = 1800; // [pixel], about 20 degrees across
        private const double PixelSize = 2.2e-6; // [m]
        private const int ZoomSteps = 8;
        private const int FrameInterval = 1000; // [ms]

        private static byte[] _blankFrame;
        private readonly SimulatedSensor _sensor;
        private int _zoomStep = 1;
        private ManualResetEvent _stopped;

        public SimulatedCamera(SimulatedSensor sensor)
        {
            _sensor = sensor;
        }

        public event EventHandler<VideoStreamingUpdateEventArgs> VideoUpdate;

        public StreamingState VideoStreamingState { get; private set; } = StreamingState.Stopped;

        public T GetFeature<T>(CameraFeatureType type) where T : class => type == CameraFeatureType.Video ? this as T : null;

        public IEnumerable<CaptureParameterType> ListSupportedCaptureParameterTypes() => new[] { CaptureParameterType.VideoDigitalZoom };

        public ICaptureParameter CreateCaptureParameter(CaptureParameterType type) => new DigitalZoom { ZoomStep = _zoomStep };

        public void StartVideo(IEnumerable<IVideoCaptureParameter> parameters)
        {
            Apply(parameters);
            if (VideoStreamingState != StreamingState.Active)
            {
                VideoStreamingState = StreamingState.Active;
                var stopped = _stopped = new ManualResetEvent(false);
                new Thread(() => Stream(stopped)) { IsBackground = true, Name = "Video" }.Start();
            }
        }

        public void StopVideo()
        {
            VideoStreamingState = StreamingState.Stopped;
            _stopped?.Set();
        }

        public IAsyncResult BeginChangeVideo(IEnumerable<IVideoCaptureParameter> parameters, AsyncCallback callback, object state)
        {
            return AsyncWork.Begin(() => Apply(parameters), callback, state);
        }

        private void Apply(IEnumerable<IVideoCaptureParameter> parameters)
        {
            foreach (ICaptureParameterVideoDigitalZoom zoom in parameters.OfType<ICaptureParameterVideoDigitalZoom>())
            {
                _zoomStep = Math.Max(1, Math.Min(ZoomSteps, zoom.ZoomStep));
            }
        }

        /// <summary>Like a camera's stream, the first frame comes a frame interval after the start; none after the stop.</summary>
        private void Stream(WaitHandle stopped)
        {
            while (!stopped.WaitOne(FrameInterval))
            {
                VideoUpdate?.Invoke(this, new VideoStreamingUpdateEventArgs(Capture()));
            }
        }

        /// <summary>
        /// One frame: digital zoom crops the centre of the sensor by the zoom step and scales the principal distance
        /// by it; the telescope is turned by the current horizontal angle and tilted from level by the zenith angle.
        /// </summary>
        private ImageCapture Capture()
        {
            if (_blankFrame == null)
            {
                using (var bitmap = new Bitmap(Width, Height))
                using (var png = new MemoryStream())
                {
                    Graphics.FromImage(bitmap).Clear(Color.DimGray);
                    bitmap.Save(png, ImageFormat.Png);
                    _blankFrame = png.ToArray();
                }
            }
            int cropWidth = Width / _zoomStep, cropHeight = Height / _zoomStep;
            var frame = new ImageCapture(new MemoryStream(_blankFrame));
            frame.Properties[ImagePropertyType.Intrinsic] = new Intrinsic(Width, Height, PrincipalDistance * _zoomStep);
            frame.Properties[ImagePropertyType.Distortion] = new Distortion();
            frame.Properties[ImagePropertyType.IntrinsicImage] = new IntrinsicImage((Width - cropWidth) / 2, (Height - cropHeight) / 2, cropWidth, cropHeight, Width, Height);
            frame.Properties[ImagePropertyType.CameraRelativeToTelescope] = new CameraRelativeToTelescope();
            frame.Properties[ImagePropertyType.TelescopeRelativeToInstrument] = new TelescopeRelativeToInstrument(_sensor.VerticalAngle - Math.PI / 2, _sensor.HorizontalAngle);
            frame.Properties[ImagePropertyType.EdmRelativeToTelescope] = new EdmRelativeToTelescope();
            frame.Properties[ImagePropertyType.CameraSpecs] = new CameraSpecs(PixelSize / _zoomStep);
            return frame;
        }

        private class DigitalZoom : ICaptureParameterVideoDigitalZoom
        {
            public int NumberOfSteps => ZoomSteps;
            public int ZoomStep { get; set; }
        }

        private class ImageCapture : IImageCapture
        {
            public ImageCapture(Stream stream)
            {
                Stream = stream;
            }

            public Dictionary<ImagePropertyType, object> Properties { get; } = new Dictionary<ImagePropertyType, object>();
            public CaptureType CaptureType => CaptureType.Image;
            public Stream Stream { get; }
            public T GetProperty<T>(ImagePropertyType type) where T : class => Properties.TryGetValue(type, out object value) ? value as T : null;
        }

        private class Intrinsic : IntrinsicProperty, IImagePropertyIntrinsic
        {
            public Intrinsic(int width, int height, double principalDistance) : base(width, height, principalDistance) { }
        }

        private class Distortion : IntrinsicDistortionProperty, IImagePropertyIntrinsicDistortion { }

        private class IntrinsicImage : ImageProperty, IImagePropertyIntrinsicImage
        {
            public IntrinsicImage(int column, int row, int width, int height, int imageWidth, int imageHeight)
                : base(column, row, width, height, imageWidth, imageHeight) { }
        }

        // The camera sits 4.5 cm above the telescope axis, looking parallel to it.
        private class CameraRelativeToTelescope : ExtrinsicCameraRelativeToTelescopeProperty, IImagePropertyExtrinsicCameraRelativeToTelescope
        {
            public CameraRelativeToTelescope() : base(0, 0, 0.045, 0, 0, 0) { }
        }

        private class TelescopeRelativeToInstrument : ExtrinsicTelescopeRelativeToInstrumentProperty, IImagePropertyExtrinsicTelescopeRelativeToInstrument
        {
            public TelescopeRelativeToInstrument(double tilt, double turn) : base(0, 0, 0, tilt, 0, turn) { }
        }

        private class EdmRelativeToTelescope : ExtrinsicEdmRelativeToTelescopeProperty, IImagePropertyExtrinsicEdmRelativeToTelescope { }

        private class CameraSpecs : CameraProperty, IImagePropertyCameraSpecs
        {
            public CameraSpecs(double pixelSize) : base(pixelSize) { }
        }
    }
}
