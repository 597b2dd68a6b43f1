// Stand-in for a Brimeto SSI robotic total station: a simulated instrument that computes its readings from the
// geometry of the port it connects to (geometry.ini) and its current pointing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Brimeto.Ssi.Connection;
using Brimeto.Ssi.Interfaces;
using Brimeto.Ssi.Interfaces.Servo;
using Brimeto.Ssi.Interfaces.Tilt;
using Brimeto.Ssi.Interfaces.TotalStation;
using Brimeto.Ssi.Interfaces.TotalStation.Observations;
using Brimeto.Ssi.Interfaces.TotalStation.Search;
using Brimeto.Ssi.Interfaces.TotalStation.Targets;
using Brimeto.Ssi.Interfaces.Vision;
using Brimeto.Ssi.Interfaces.Vision.Camera;

namespace Brimeto.Ssi.Driver.SSeries
{
    internal class SimulatedSensor : ISensor, ISsiFace, ISsiTargets, ISsiMeasurement, ISsiSearch, ISsiTilt,
        ISsiPressure, ISsiPpmCorrectionParameter, ISsiServo, ISsiVision
    {
        private const double TwoPi = 2 * Math.PI;
        // Largest pointing error at which the distance meter still hits the prism [rad].
        private const double BeamWidth = 0.0005;
        // Time the instrument takes for a measurement and for a face change [ms].
        private const int MeasuringTime = 200;

        private readonly SimulatedCamera _camera;
        private Geometry _geometry;
        private ITarget _target = new DirectReflexTarget();

        public SimulatedSensor()
        {
            _camera = new SimulatedCamera(this);
        }

        public ConnectionState ConnectionState { get; private set; } = ConnectionState.NotConnected;

        /// <summary>Current horizontal circle reading [rad].</summary>
        public double HorizontalAngle { get; private set; }

        /// <summary>Current vertical circle reading (zenith angle) [rad]; above pi means face two.</summary>
        public double VerticalAngle { get; private set; }

        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
        public event EventHandler<TiltStateChangedEventArgs> TiltStateChanged;

        #region Sensor and connection
        public T GetInterface<T>() where T : class => this as T;

        public bool IsSupported<T>() where T : class => this is T;

        public IEnumerable<Type> ListLicensedInterfaceTypes() => Enumerable.Empty<Type>();

        public IConnectionParameter CreateConnectionParameter(ConnectionParameterType type) => new IPSettings();

        public void Connect(ConnectionSettings settings)
        {
            if (ConnectionState == ConnectionState.Connected)
            {
                throw new AlreadyConnectedException("The instrument is already connected");
            }
            SetState(ConnectionState.Connecting);
            IConnectionParameterIPSettings ip = settings?.Parameters.OfType<IConnectionParameterIPSettings>().FirstOrDefault();
            _geometry = ip == null ? null : Geometry.Read(ip.Port);
            if (_geometry == null)
            {
                // No instrument answers on this port.
                SetState(ConnectionState.NotConnected);
                throw new SocketException((int)SocketError.HostUnreachable);
            }
            // The instrument starts on face one, sighting its prism.
            HorizontalAngle = _geometry.Direction;
            VerticalAngle = _geometry.ZenithAngle;
            SetState(ConnectionState.Connected);
            TiltStateChanged?.Invoke(this, new TiltStateChangedEventArgs(GetTilt().State));
        }

        public void CancelConnect()
        {
            if (ConnectionState == ConnectionState.Connecting)
            {
                SetState(ConnectionState.NotConnected);
            }
        }

        public void Disconnect()
        {
            CheckConnected();
            SetState(ConnectionState.Disconnecting);
            SetTarget(new DirectReflexTarget());
            SetState(ConnectionState.NotConnected);
            TiltStateChanged?.Invoke(this, new TiltStateChangedEventArgs(GetTilt().State));
        }

        private void SetState(ConnectionState state)
        {
            ConnectionState = state;
            ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(state));
        }

        private void CheckConnected()
        {
            if (ConnectionState != ConnectionState.Connected)
            {
                throw new NotConnectedException("The instrument is not connected");
            }
        }
        #endregion

        #region Pointing, face and servo
        public InstrumentFace GetFace()
        {
            CheckConnected();
            return VerticalAngle <= Math.PI ? InstrumentFace.FaceOne : InstrumentFace.FaceTwo;
        }

        /// <summary>Plunges the telescope: the same line of sight read on the other face.</summary>
        public void ChangeFace()
        {
            CheckConnected();
            Thread.Sleep(MeasuringTime);
            TurnTo(HorizontalAngle + Math.PI, TwoPi - VerticalAngle);
        }

        public ITurnToParameter CreateTurnToParameter(TurnToParameterType type) => new TurnToAngle();

        public IAsyncResult BeginTurnTo(ITurnToParameter parameter, AsyncCallback callback)
        {
            SphericalAngles angles = ((ITurnToParameterAngle)parameter).Angles;
            return AsyncWork.Begin(() =>
            {
                CheckConnected();
                TurnTo(angles.HorizontalAngle, angles.VerticalAngle);
            }, callback, null);
        }

        public void EndTurnTo(IAsyncResult result) => AsyncWork.End(result);

        private void TurnTo(double horizontalAngle, double verticalAngle)
        {
            HorizontalAngle = Normalize(horizontalAngle);
            VerticalAngle = Normalize(verticalAngle);
        }

        /// <summary>Turns onto the prism, read on the current face.</summary>
        private void TurnToPrism()
        {
            bool faceOne = GetFace() == InstrumentFace.FaceOne;
            TurnTo(_geometry.Direction + (faceOne ? 0 : Math.PI), faceOne ? _geometry.ZenithAngle : TwoPi - _geometry.ZenithAngle);
        }

        /// <summary>Horizontal and vertical offset of the prism from the current pointing, each in [-pi, pi).</summary>
        private void PrismOffset(out double horizontal, out double vertical)
        {
            bool faceOne = GetFace() == InstrumentFace.FaceOne;
            horizontal = Normalize(_geometry.Direction + (faceOne ? 0 : Math.PI) - HorizontalAngle + Math.PI) - Math.PI;
            vertical = Normalize((faceOne ? _geometry.ZenithAngle : TwoPi - _geometry.ZenithAngle) - VerticalAngle + Math.PI) - Math.PI;
        }

        private static double Normalize(double angle)
        {
            angle %= TwoPi;
            return angle < 0 ? angle + TwoPi : angle;
        }
        #endregion

        #region Targets, search and measurement
        public bool IsSupported(TargetType targetType) => targetType == TargetType.DirectReflex || targetType == TargetType.PrismAdvanced;

        public ITarget CreateTarget(TargetType targetType)
        {
            if (!IsSupported(targetType))
            {
                throw new NotSupportedException("Target type not supported: " + targetType);
            }
            return targetType == TargetType.PrismAdvanced ? (ITarget)new PrismTarget() : new DirectReflexTarget();
        }

        public ITarget GetTarget()
        {
            CheckConnected();
            return _target;
        }

        /// <summary>An Autolock prism locks onto the prism at once; any other target releases the lock.</summary>
        public void SetTarget(ITarget target)
        {
            if (_target is PrismTarget previous)
            {
                previous.State = TargetState.NotLocked;
            }
            _target = target;
            if (ConnectionState == ConnectionState.Connected && target is PrismTarget prism && prism.WorkingMode == WorkingMode.Autolock)
            {
                TurnToPrism();
                prism.State = TargetState.Locked;
            }
        }

        public ISearchParameter CreateParameter(SearchParameterType type) => new SearchWindow();

        /// <summary>Finds the prism when it lies in the window around the current pointing, and turns onto it.</summary>
        public void Search(ISearchParameter parameter)
        {
            CheckConnected();
            var window = (ISearchParameterRelativeAngles)parameter;
            PrismOffset(out double horizontal, out double vertical);
            if (Math.Abs(horizontal) > window.HorizontalAngle || Math.Abs(vertical) > window.VerticalAngle)
            {
                throw new NoTargetException("No target found in the search window");
            }
            TurnToPrism();
            if (_target is PrismTarget prism && prism.WorkingMode == WorkingMode.Autolock)
            {
                prism.State = TargetState.Locked;
            }
        }

        public IAsyncResult BeginSearch(ISearchParameter parameter, AsyncCallback callback, object state)
        {
            return AsyncWork.Begin(() => Search(parameter), callback, state);
        }

        public void EndSearch(IAsyncResult result) => AsyncWork.End(result);

        /// <summary>Reads the angles of the current pointing; a distance only when the beam is on the prism.</summary>
        public IObservationContainer Measure(MeasurementSettings settings)
        {
            CheckConnected();
            Thread.Sleep(MeasuringTime);
            var observations = new Observations();
            observations.Add(new AngleObservation { Angles = new SphericalAngles(HorizontalAngle, VerticalAngle) });
            if (settings.MeasurementType != MeasurementType.Angle)
            {
                PrismOffset(out double horizontal, out double vertical);
                if (Math.Abs(horizontal) > BeamWidth || Math.Abs(vertical) > BeamWidth)
                {
                    throw new InvalidMeasurementException("No distance: the beam is off the prism");
                }
                observations.Add(new DistanceObservation { SlopeDistance = _geometry.SlopeDistance });
            }
            return observations;
        }
        #endregion

        #region Tilt, pressure and ppm
        public Tilt GetTilt() => new Tilt(ConnectionState == ConnectionState.Connected ? TiltState.TiltInRange : TiltState.NotKnown);

        public double GetPressure()
        {
            CheckConnected();
            return _geometry.Pressure;
        }

        // Constants of the distance meter's 658 nm carrier in ppm = RefractiveIndex - CarrierWaveLength * p / T
        // (p in hPa, T absolute temperature); zero at 12 degrees C and 1013.25 hPa.
        public double CarrierWaveLength => 80.65;

        public double RefractiveIndex => 286.34;
        #endregion

        #region Vision
        public bool HasCamera(CameraInformation camera) => camera == CameraInformation.Main;

        public ICamera GetCamera(CameraInformation camera)
        {
            CheckConnected();
            return _camera;
        }

        public IEnumerable<CameraInformation> ListAvailableCameras() => new[] { CameraInformation.Main };
        #endregion

        private class IPSettings : IConnectionParameterIPSettings
        {
            public string Host { get; set; }
            public int Port { get; set; }
        }

        private class TurnToAngle : ITurnToParameterAngle
        {
            public SphericalAngles Angles { get; set; }
        }

        private class SearchWindow : ISearchParameterRelativeAngles
        {
            public double HorizontalAngle { get; set; }
            public double VerticalAngle { get; set; }
        }

        private class DirectReflexTarget : IDirectReflexTarget
        {
            public TargetType TargetType => TargetType.DirectReflex;
        }

        private class PrismTarget : IPrismAdvancedTarget
        {
            public TargetType TargetType => TargetType.PrismAdvanced;
            public WorkingMode WorkingMode { get; set; }
            public TargetState State { get; set; }
        }

        private class AngleObservation : IAngleObservation
        {
            public SphericalAngles Angles { get; set; }
        }

        private class DistanceObservation : IDistanceObservation
        {
            public double SlopeDistance { get; set; }
        }

        private class Observations : List<object>, IObservationContainer
        {
            public T GetObservation<T>() where T : class => this.OfType<T>().FirstOrDefault();
        }
    }
}
