// Stand-in for Plugin.Connectivity: the stand-in device is connected to the Internet over Wi-Fi. The host
// may set another state with SetState, which raises the change events as a device would.
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// Only Cellular and WiFi are defined here; the plugin's enum also has other kinds, such as
    /// Desktop and Other.
    /// </summary>
    public enum ConnectionType
    {
        Cellular,
        WiFi
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public class ConnectivityTypeChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
        public IEnumerable<ConnectionType> ConnectionTypes { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public delegate void ConnectivityTypeChangedEventHandler(object sender, ConnectivityTypeChangedEventArgs e);

    public interface IConnectivity
    {
        bool IsConnected { get; }
        IEnumerable<ConnectionType> ConnectionTypes { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
        event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;
    }
}

namespace Plugin.Connectivity
{
    public class StandInConnectivity : IConnectivity
    {
        private ConnectionType[] _connectionTypes = { ConnectionType.WiFi };

        public bool IsConnected { get; private set; } = true;

        public IEnumerable<ConnectionType> ConnectionTypes => _connectionTypes;

        public event ConnectivityChangedEventHandler ConnectivityChanged;
        public event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged;

        /// <summary>Host's switch: the new state, raising the events a device raises for it.</summary>
        public void SetState(bool isConnected, params ConnectionType[] connectionTypes)
        {
            var connectedChanged = IsConnected != isConnected;
            var typesChanged = !_connectionTypes.SequenceEqual(connectionTypes);
            IsConnected = isConnected;
            _connectionTypes = connectionTypes;

            if (connectedChanged)
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = isConnected });
            if (typesChanged)
                ConnectivityTypeChanged?.Invoke(this, new ConnectivityTypeChangedEventArgs { IsConnected = isConnected, ConnectionTypes = connectionTypes });
        }
    }

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new StandInConnectivity();
    }
}
