// Stand-in for the Brimeto SSI SDK instrument interfaces (Brimeto.Ssi.Interfaces.*): face, targets, measurement,
// search, tilt, pressure, ppm parameters and servo, as the program calls them.
using System;

namespace Brimeto.Ssi.Interfaces
{
    public interface ISsiPressure
    {
        /// <summary>Air pressure in hPa.</summary>
        double GetPressure();
    }

    /// <summary>Constants of the instrument's distance meter for the atmospheric ppm correction.</summary>
    public interface ISsiPpmCorrectionParameter
    {
        double CarrierWaveLength { get; }
        double RefractiveIndex { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.Tilt
{
    public enum TiltState { NotKnown, TiltInRange, TiltNeedsCheck, TiltNeedsCalibration, TiltOutOfRange }

    public class Tilt
    {
        public Tilt(TiltState state)
        {
            State = state;
        }

        public TiltState State { get; }
    }

    public class TiltStateChangedEventArgs : EventArgs
    {
        public TiltStateChangedEventArgs(TiltState tiltState)
        {
            TiltState = tiltState;
        }

        public TiltState TiltState { get; }
    }

    public interface ISsiTilt
    {
        event EventHandler<TiltStateChangedEventArgs> TiltStateChanged;
        Tilt GetTilt();
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation
{
    using Brimeto.Ssi.Interfaces.TotalStation.Observations;

    /// <summary>The program names each face by two names; each pair is one face.</summary>
    public enum InstrumentFace
    {
        FaceOne,
        FaceLeft = FaceOne,
        FaceTwo,
        FaceRight = FaceTwo
    }

    public interface ISsiFace
    {
        InstrumentFace GetFace();
        void ChangeFace();
    }

    public enum MeasurementType { Angle, Distance, DistanceAngles, All }

    public class MeasurementSettings
    {
        public MeasurementSettings(MeasurementType measurementType)
        {
            MeasurementType = measurementType;
        }

        public MeasurementType MeasurementType { get; }
    }

    public interface ISsiMeasurement
    {
        IObservationContainer Measure(MeasurementSettings settings);
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Observations
{
    public interface IObservationContainer
    {
        T GetObservation<T>() where T : class;
    }

    public interface IAngleObservation
    {
        SphericalAngles Angles { get; }
    }

    public interface IDistanceObservation
    {
        double SlopeDistance { get; }
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Targets
{
    public enum TargetType { DirectReflex, PrismAdvanced, Prism360Advanced, Spatial }

    public enum WorkingMode { Autolock, Remote }

    public enum TargetState { NotLocked, Locked }

    public interface ITarget
    {
        TargetType TargetType { get; }
    }

    public interface IDirectReflexTarget : ITarget { }

    public interface IPrismAdvancedTarget : ITarget
    {
        WorkingMode WorkingMode { get; set; }
        TargetState State { get; }
    }

    public interface IBrimetoActiveTrack360Target : ITarget
    {
        int TargetId { get; set; }
        WorkingMode WorkingMode { get; set; }
    }

    public interface ISsiTargets
    {
        bool IsSupported(TargetType targetType);
        ITarget CreateTarget(TargetType targetType);
        ITarget GetTarget();
        void SetTarget(ITarget target);
    }
}

namespace Brimeto.Ssi.Interfaces.TotalStation.Search
{
    public enum SearchParameterType { RelativeAngles }

    public interface ISearchParameter { }

    /// <summary>Half-widths of the search window around the current pointing, in radians.</summary>
    public interface ISearchParameterRelativeAngles : ISearchParameter
    {
        double HorizontalAngle { get; set; }
        double VerticalAngle { get; set; }
    }

    public interface ISsiSearch
    {
        ISearchParameter CreateParameter(SearchParameterType type);
        void Search(ISearchParameter parameter);
        IAsyncResult BeginSearch(ISearchParameter parameter, AsyncCallback callback, object state);
        void EndSearch(IAsyncResult result);
    }
}

namespace Brimeto.Ssi.Interfaces.Servo
{
    public enum TurnToParameterType { Angle }

    public interface ITurnToParameter { }

    public interface ITurnToParameterAngle : ITurnToParameter
    {
        SphericalAngles Angles { get; set; }
    }

    public interface ISsiServo
    {
        ITurnToParameter CreateTurnToParameter(TurnToParameterType type);
        IAsyncResult BeginTurnTo(ITurnToParameter parameter, AsyncCallback callback);
        void EndTurnTo(IAsyncResult result);
    }
}
