/*
 * Shows a live camera video in a picture box, draws a yellow crosshair for the telescope beam and
 * red circles for the survey points, and turns clicks into angles. The constructor picks a camera,
 * InitCamera subscribes to its video updates and starts streaming, and SetUpZoomBar sizes the zoom
 * slider from the camera's digital zoom parameter. Each video update runs on the UI thread, where
 * the frame's calibration is rebuilt and used both for drawing and for converting a click back
 * into horizontal and vertical angles. UpdateDistance supplies the range that both of those use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Brimeto.Contracts.SpatialImaging;
using Brimeto.Sil.Interfaces;
using Brimeto.Sil.SpatialImageProvider;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Vision;
using Brimeto.Ssi.Interfaces.Vision.Camera;
using Brimeto.Ssi.Interfaces.Vision.CaptureParameter;
using Brimeto.Ssi.Interfaces.Vision.Image;
using Brimeto.Ssi.Interfaces.Vision.Property;
using Brimeto.Ssi.Interfaces.Vision.Video;

namespace TrigLevelling
{
    using Models;

    public class CameraInteractionControl : UserControl
    {
        /// <summary>
        /// Holds the capture parameters sent with each video change; TrackBarDigitalZoomOnScroll
        /// adds at most one digital zoom parameter here and then reuses it.
        /// </summary>
        private readonly List<ICaptureParameter> _captureParameters = new List<ICaptureParameter>();
        private readonly Pen _redPen = new Pen(Color.Red);
        private readonly Pen _yellowPen = new Pen(Color.Yellow);
        /// <summary>
        /// The caller's list is kept by reference, so points the caller adds later are drawn on the
        /// next frame.
        /// </summary>
        private readonly List<SurveyPoint> _points;
        private ICameraFeatureVideo _cameraFeature;
        private ICamera _videoFeaturedCamera;

        /// <summary>
        /// Calibration rebuilt from the most recent video update; while it is null, both overlays
        /// and click conversion are skipped.
        /// </summary>
        private ISpatialImage _calibration;
        /// <summary>
        /// Latest distance from UpdateDistance; while null, the crosshair uses the calibration's
        /// default beam and clicks use a range of 99999.
        /// </summary>
        private double? _lastDistance;
        /// <summary>
        /// Joystick drag state: set on a left press and reset to Point.Empty on release or when the
        /// mouse leaves the picture box.
        /// </summary>
        private Point _mouseDownPixel = Point.Empty;
        private PictureBox _pictureBox;
        private ContextMenuStrip _contextMenuStrip;
        private IContainer _components;
        private ToolStripMenuItem _changeCameraToolStripMenuItem;
        private TrackBar _trackBarDigitalZoom;
        private ISsiVision _vision;

        /// <summary>
        /// Prefers the main camera and otherwise takes the first one listed. Any failure, such as
        /// an empty camera list or a camera without video, is caught here and shown in a message
        /// box instead of leaving the constructor.
        /// </summary>
        public CameraInteractionControl(ISsiVision vision, List<SurveyPoint> points)
        {
            try
            {
                _vision = vision;
                _points = points;
                var camera = _vision.HasCamera(CameraInformation.Main)
                    ? _vision.GetCamera(CameraInformation.Main)
                    : _vision.GetCamera(_vision.ListAvailableCameras().First());

                InitializeComponent();
                InitCamera(camera);
                SetUpZoomBar();
            }
            catch
            {
                MessageBox.Show("Unable to connect camera", "Error");
            }
        } // COnstructor

        /// <summary>
        /// True once InitCamera has stored a camera.
        /// </summary>
        public bool IsSetup()
        {
            return (_videoFeaturedCamera != null);
        } // IsSetup

        private void PictureBoxOnMouseDown(object sender, MouseEventArgs e)
        {
            if (InteractionMode == CameraInteractionMode.Joystick && e.Button == MouseButtons.Left)
            {
                _mouseDownPixel = e.Location;
            }
        } // PictureBoxOnMouseDown

        private void PictureBoxOnMouseUp(object sender, MouseEventArgs e)
        {
            if (InteractionMode == CameraInteractionMode.Joystick)
            {
                _mouseDownPixel = Point.Empty;
                _currentPixel = Point.Empty;
            }
        } // PictureBoxOnMouseUp

        private Point _currentPixel = Point.Empty;

        /// <summary>
        /// Reads the cursor from Cursor.Position converted to picture box coordinates rather than
        /// from the event arguments.
        /// </summary>
        private void PictureBoxOnMouseMove(object sender, MouseEventArgs e)
        {
            if (InteractionMode == CameraInteractionMode.Joystick)
            {
                _currentPixel = _pictureBox.PointToClient(Cursor.Position);
            }
        } // PictureBoxOnMouseMove

        private void PictureBoxOnMouseLeave(object sender, EventArgs e)
        {
            if (InteractionMode == CameraInteractionMode.Joystick)
            {
                _mouseDownPixel = Point.Empty;
                _currentPixel = Point.Empty;
            }
        } // PictureBoxOnMouseLeave

        public delegate void TurnToRequestedDelegate(double horizontalAngle, double verticalAngle);

        public event TurnToRequestedDelegate TurnToRequested;

        private void RequestTurnTo(double horizontalAngle, double verticalAngle)
        {
            TurnToRequested?.Invoke(horizontalAngle, verticalAngle);
        } // RequestTurnTo

        /// <summary>
        /// The old camera's video is stopped and the handler detached first, so the handler is
        /// never attached to two cameras at once. The new camera must offer a video feature or an
        /// ApplicationException is thrown.
        /// </summary>
        private void InitCamera(ICamera camera)
        {
            if (_videoFeaturedCamera != null)
            {
                var camFeature = _videoFeaturedCamera.GetFeature<ICameraFeatureVideo>(CameraFeatureType.Video);
                camFeature.StopVideo();
                camFeature.VideoUpdate -= CameraVideoOnVideoUpdate;
            } // if

            _videoFeaturedCamera = camera;
            _cameraFeature = _videoFeaturedCamera.GetFeature<ICameraFeatureVideo>(CameraFeatureType.Video);

            if (_cameraFeature == null)
            {
                throw new ApplicationException("No Video camera feature available");
            }

            _cameraFeature.VideoUpdate += CameraVideoOnVideoUpdate;
            // Starts streaming with no capture parameters; zoom is applied later through
            // ChangeVideo.
            _cameraFeature.StartVideo(Enumerable.Empty<IVideoCaptureParameter>());
        }

        private void CameraVideoOnVideoUpdate(object sender, VideoStreamingUpdateEventArgs e)
        {
            // Updates can arrive on another thread; BeginInvoke re-enters this method on the UI
            // thread without blocking the sender.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<object, VideoStreamingUpdateEventArgs>(CameraVideoOnVideoUpdate), 
                    sender, 
                    e);
            }
            else
            {
                // The calibration is taken from every update, including ones without an image, so
                // it stays current before the capture type check.
                _calibration = ExtractSpatialImage(e.Image);
                if (e.Image.CaptureType != CaptureType.Image)
                {
                    return;
                }

                var img = Image.FromStream(((IImageCapture)e.Image).Stream);

                if (_calibration != null)
                {
                    DrawCrosshair(img);
                    DrawPoints(img);
                }

                // The old bitmap is disposed only after the new one is assigned, so the picture
                // box never holds a disposed image.
                var previous = _pictureBox.Image;
                _pictureBox.Image = img;
                previous?.Dispose();
            }
        }

        /// <summary>
        /// Collects the frame's intrinsic and extrinsic properties; the intrinsic and
        /// camera-to-telescope ones are passed as required, the other five as optional.
        /// </summary>
        private static ISpatialImage ExtractSpatialImage(IImagePropertyCapture image)
        {
            var intr = image.GetProperty<IImagePropertyIntrinsic>(ImagePropertyType.Intrinsic);
            var distortion = image.GetProperty<IImagePropertyIntrinsicDistortion>(ImagePropertyType.Distortion);
            var intrImg = image.GetProperty<IImagePropertyIntrinsicImage>(ImagePropertyType.IntrinsicImage);
            var camRelTel = image.GetProperty<IImagePropertyExtrinsicCameraRelativeToTelescope>(ImagePropertyType.CameraRelativeToTelescope);
            var telRelIns = image.GetProperty<IImagePropertyExtrinsicTelescopeRelativeToInstrument>(ImagePropertyType.TelescopeRelativeToInstrument);
            var edmRelTel = image.GetProperty<IImagePropertyExtrinsicEdmRelativeToTelescope>(ImagePropertyType.EdmRelativeToTelescope);
            var camSpecs = image.GetProperty<IImagePropertyCameraSpecs>(ImagePropertyType.CameraSpecs);

            return SpatialImageFactory.CreateSpatialImage(intr,
                camRelTel,
                new IOptionalSpatialImagingProperty[] { distortion, intrImg, telRelIns, edmRelTel, camSpecs });
        }

        private void DrawPoints(Image img)
        {
            using var graphics = Graphics.FromImage(img);

            double hoz = 0;
            double ver = 0;
            double distance = 0;
            double x = 0;
            double y = 0;

            foreach (var point in _points)
            {
                // Converts each stored observation into the angles and distance PointToPixel
                // expects; hoz, ver and distance are overwritten on every iteration.
                SurveyAngles.AnglesToPoint(point.HorizontalAngle, point.VerticalAngle, point.SlopeDistance,
                    out hoz, out ver, out distance);

                _calibration.PointToPixel(hoz, ver, distance, out x, out y);

                // PointToPixel yields fractions of the image size: for example x = 0.5 and y =
                // 0.25 on a 640 by 480 frame give pixel (320, 120).
                var p = new Point((int) Math.Round(x * img.Width), (int) Math.Round(y * img.Height));

                // Points that project outside the frame are skipped; the 5 by 5 ellipse starting 2
                // pixels up and left is centred on the point.
                if (new Rectangle(new Point(0, 0), img.Size).Contains(p))
                    graphics.DrawEllipse(_redPen, p.X - 2, p.Y - 2, 5, 5);
            }
        }

        private void DrawCrosshair(Image img)
        {
            using var graphics = Graphics.FromImage(img);

            double y, x;
            // With a known distance, the beam position is computed for that range; otherwise the
            // calibration's overload without a distance is used.
            if (_lastDistance.HasValue)
            {
                _calibration.GetTelescopeBeam(out x, out y, _lastDistance.Value);
            }
            else
            {
                _calibration.GetTelescopeBeam(out x, out y);
            }

            x *= img.Size.Width;
            y *= img.Size.Height;

            // If either coordinate is NaN nothing is drawn; otherwise two 5-pixel lines cross at
            // the rounded beam pixel.
            if (!(double.IsNaN(x) || double.IsNaN(y)))
            {
                int ix = (int) Math.Round(x);
                int iy = (int) Math.Round(y);

                graphics.DrawLine(_yellowPen, ix - 2, iy, ix + 2, iy);
                graphics.DrawLine(_yellowPen, ix, iy - 2, ix, iy + 2);
            }
        }

        /// <summary>
        /// Throws if no video feature was ever set. The handler is detached before stopping,
        /// StopVideo is called only while streaming is active, and the shown frame is cleared and
        /// disposed.
        /// </summary>
        public void StopVideo()
        {
            if (_cameraFeature == null)
            {
                throw new ApplicationException("No active video camera");
            }

            _cameraFeature.VideoUpdate -= CameraVideoOnVideoUpdate;
            if (_cameraFeature.VideoStreamingState == StreamingState.Active)
            {
                _cameraFeature.StopVideo();
            }

            var previous = _pictureBox.Image;
            _pictureBox.Image = null;
            previous?.Dispose();
        }

        private void PictureBoxOnMouseClick(object sender, MouseEventArgs e)
        {
            if (_calibration != null)
            {
                // The click is normalised to the picture box. Because the box stretches the image,
                // this matches the image fraction: for example, x = 177 in a 355-wide box gives
                // about 0.499.
                var x = e.X / (double)_pictureBox.Width;
                var y = e.Y / (double)_pictureBox.Height;
                var range = _lastDistance.GetValueOrDefault(99999);

                double horzAngle;
                double vertAngle;
                _calibration.PixelToAngles(x, y, range, out horzAngle, out vertAngle);

                // Angles are computed in every mode but only raised as TurnToRequested in TurnTo
                // mode.
                if (InteractionMode == CameraInteractionMode.TurnTo)
                {
                    RequestTurnTo(horzAngle, vertAngle);
                }
            }
        }

        private void DisableZoomBars()
        {
            _trackBarDigitalZoom.Enabled = false;
        }

        private void TrackBarDigitalZoomOnScroll(object sender, EventArgs e)
        {
            // Reuses the zoom parameter from an earlier scroll so the list keeps one entry;
            // SingleOrDefault throws if it finds two.
            var zoomParam = _captureParameters.OfType<ICaptureParameterVideoDigitalZoom>().SingleOrDefault();
            if (zoomParam == null)
            {
                zoomParam =
                    (ICaptureParameterVideoDigitalZoom)
                        _cameraFeature.CreateCaptureParameter(CaptureParameterType.VideoDigitalZoom);
                _captureParameters.Add(zoomParam);
            }

            // The slider value, ranging from 1 to NumberOfSteps as set in SetUpZoomBar, is used
            // directly as the zoom step.
            zoomParam.ZoomStep = _trackBarDigitalZoom.Value;

            ChangeVideo();
        }

        private void ChangeVideo()
        {
            // Sends every stored video capture parameter, not just the changed one, with no
            // callback or state.
            _cameraFeature.BeginChangeVideo(_captureParameters.OfType<IVideoCaptureParameter>(), null, null);
        }

        /// <summary>
        /// Invoke runs synchronously on the UI thread, so the slider is configured before this
        /// returns. If digital zoom is unsupported, the slider keeps the disabled state from
        /// InitializeComponent; a missing video feature throws.
        /// </summary>
        private void SetUpZoomBar()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(SetUpZoomBar));
                return;
            }

            if (_cameraFeature != null)
            {
                if (_cameraFeature.ListSupportedCaptureParameterTypes().Contains(CaptureParameterType.VideoDigitalZoom))
                {
                    var zoomParam = (ICaptureParameterVideoDigitalZoom)_cameraFeature
                            .CreateCaptureParameter(CaptureParameterType.VideoDigitalZoom);

                    _trackBarDigitalZoom.Enabled = true;
                    _trackBarDigitalZoom.Minimum = 1;
                    _trackBarDigitalZoom.Maximum = zoomParam.NumberOfSteps;
                    _trackBarDigitalZoom.Value = zoomParam.ZoomStep;
                    _trackBarDigitalZoom.SmallChange = 1;
                }
            }
            else
            {
                throw new ApplicationException
                    ("Video Feature or Video featured Camera not set up correctly");
            }
        }

        /// <summary>
        /// Settable only from outside; defaults to Joystick, the enum's first value.
        /// </summary>
        public CameraInteractionMode InteractionMode { private get; set; }

        public enum CameraInteractionMode
        {
            Joystick,
            TurnTo
        }

        /// <summary>
        /// Sets the range used by the crosshair and click conversion; null falls back to their
        /// defaults.
        /// </summary>
        public void UpdateDistance(double? distance)
        {
            _lastDistance = distance;
        }

        /// <summary>
        /// Expects the sender to be a ToolStripButton whose Tag holds a CameraInformation, and
        /// switches the stream to that camera.
        /// </summary>
        private void OnClick(object sender, EventArgs eventArgs)
        {
            var cameraInfo = (CameraInformation)((ToolStripButton)sender).Tag;
            var camera = _vision.GetCamera(cameraInfo);
            InitCamera(camera);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }
            // The track bar is disabled before the base call disposes it. It is missing when the
            // constructor failed before InitializeComponent.
            if (disposing && _trackBarDigitalZoom != null)
            {
                DisableZoomBars();
            }
            base.Dispose(disposing);

            _videoFeaturedCamera = null;
            _cameraFeature = null;
            _vision = null;
        }

        /// <summary>
        /// Builds the picture box, which fills the control and stretches each frame, its context
        /// menu, and a vertical zoom slider docked on the right that starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this._components = new System.ComponentModel.Container();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this._components);
            this._changeCameraToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._trackBarDigitalZoom = new System.Windows.Forms.TrackBar();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this._contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackBarDigitalZoom)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this._pictureBox.AccessibleName = "";
            this._pictureBox.ContextMenuStrip = this._contextMenuStrip;
            this._pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pictureBox.Location = new System.Drawing.Point(0, 0);
            this._pictureBox.Name = "pictureBox";
            this._pictureBox.Size = new System.Drawing.Size(355, 300);
            this._pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._pictureBox.TabIndex = 5;
            this._pictureBox.TabStop = false;
            this._pictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.PictureBoxOnMouseClick);
            this._pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PictureBoxOnMouseDown);
            this._pictureBox.MouseLeave += new System.EventHandler(this.PictureBoxOnMouseLeave);
            this._pictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PictureBoxOnMouseMove);
            this._pictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PictureBoxOnMouseUp);
            // 
            // contextMenuStrip
            // 
            this._contextMenuStrip.AccessibleName = "";
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._changeCameraToolStripMenuItem});
            this._contextMenuStrip.Name = "contextMenuStrip";
            this._contextMenuStrip.Size = new System.Drawing.Size(160, 26);
            // 
            // changeCameraToolStripMenuItem
            // 
            this._changeCameraToolStripMenuItem.Name = "changeCameraToolStripMenuItem";
            this._changeCameraToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this._changeCameraToolStripMenuItem.Text = "Change Camera";
            // 
            // trackBarDigitalZoom
            // 
            this._trackBarDigitalZoom.AccessibleName = "";
            this._trackBarDigitalZoom.Dock = System.Windows.Forms.DockStyle.Right;
            this._trackBarDigitalZoom.Enabled = false;
            this._trackBarDigitalZoom.LargeChange = 1;
            this._trackBarDigitalZoom.Location = new System.Drawing.Point(355, 0);
            this._trackBarDigitalZoom.Margin = new System.Windows.Forms.Padding(2);
            this._trackBarDigitalZoom.Name = "trackBarDigitalZoom";
            this._trackBarDigitalZoom.Orientation = System.Windows.Forms.Orientation.Vertical;
            this._trackBarDigitalZoom.Size = new System.Drawing.Size(45, 300);
            this._trackBarDigitalZoom.TabIndex = 6;
            this._trackBarDigitalZoom.Scroll += new System.EventHandler(this.TrackBarDigitalZoomOnScroll);
            // 
            // CameraInteractionControl
            // 
            this.Controls.Add(this._pictureBox);
            this.Controls.Add(this._trackBarDigitalZoom);
            this.Name = "CameraInteractionControl";
            this.Size = new System.Drawing.Size(400, 300);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this._contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._trackBarDigitalZoom)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    } // CameraInteractionControl
} // TrigLevelling
