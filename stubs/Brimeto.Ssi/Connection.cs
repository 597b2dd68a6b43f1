// Stand-in for the Brimeto SSI SDK connection types (Brimeto.Ssi.Connection).
using System;
using System.Collections.Generic;

namespace Brimeto.Ssi.Connection
{
    /// <summary>The program names some states by two names; each pair is one state.</summary>
    public enum ConnectionState
    {
        NotConnected,
        Disconnected = NotConnected,
        Connecting,
        Connected,
        DataLinkEstablished = Connected,
        Disconnecting,
        LinkDown,
        DataLinkDown = LinkDown
    }

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionStateChangedEventArgs(ConnectionState connectionState)
        {
            ConnectionState = connectionState;
        }

        public ConnectionState ConnectionState { get; }
    }

    public enum ConnectionType { Simulated, CommPort, Ethernet }

    public enum ConnectionParameterType { IPSettings }

    public interface IConnectionParameter { }

    public interface IConnectionParameterCommPortSettings : IConnectionParameter { }

    public interface IConnectionParameterIPSettings : IConnectionParameter
    {
        string Host { get; set; }
        int Port { get; set; }
    }

    public class ConnectionSettings
    {
        public ConnectionSettings(ConnectionType connectionType, IEnumerable<IConnectionParameter> parameters)
        {
            ConnectionType = connectionType;
            Parameters = parameters;
        }

        public ConnectionType ConnectionType { get; }
        public IEnumerable<IConnectionParameter> Parameters { get; }
    }
}
