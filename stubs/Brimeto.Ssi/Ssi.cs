// Stand-in for the Brimeto SSI total-station SDK (base namespace): the sensor and driver contracts,
// angles and the exceptions that the program calls. The simulated instrument is in Brimeto.Ssi.Driver.SSeries.
using System;
using System.Collections.Generic;
using Brimeto.Ssi.Connection;

namespace Brimeto.Ssi
{
    public interface ISsiInterfaceProvider
    {
        T GetInterface<T>() where T : class;
        bool IsSupported<T>() where T : class;
    }

    public interface ISensor : ISsiInterfaceProvider
    {
        ConnectionState ConnectionState { get; }
        event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;
        IConnectionParameter CreateConnectionParameter(ConnectionParameterType type);
        void Connect(ConnectionSettings settings);
        void CancelConnect();
        void Disconnect();
        IEnumerable<Type> ListLicensedInterfaceTypes();
    }

    public interface IDriver
    {
        IDriverLicense License { get; }
        ISensor CreateSensor();
    }

    public interface IDriverLicense
    {
        string HostSerialNumber { get; }
        bool IsGNSSAdvancedAllowed();
        bool IsTotalStationAdvancedAllowed();
        bool IsSensorDriverAllowed(string sensorDriver);
    }

    /// <summary>Horizontal angle and vertical (zenith) angle in radians.</summary>
    public class SphericalAngles
    {
        public SphericalAngles(double horizontalAngle, double verticalAngle)
        {
            HorizontalAngle = horizontalAngle;
            VerticalAngle = verticalAngle;
        }

        public double HorizontalAngle { get; }
        public double VerticalAngle { get; }
    }

    public class LicenseException : Exception { public LicenseException(string message) : base(message) { } }
    public class AlreadyConnectedException : Exception { public AlreadyConnectedException(string message) : base(message) { } }
    public class NotConnectedException : Exception { public NotConnectedException(string message) : base(message) { } }
    public class SensorBusyException : Exception { public SensorBusyException(string message) : base(message) { } }
    public class InvalidMeasurementException : Exception { public InvalidMeasurementException(string message) : base(message) { } }
    public class NoTargetException : Exception { public NoTargetException(string message) : base(message) { } }
}
