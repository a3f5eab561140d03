/*
 * Starts and stops watching the network connection.
 */
namespace PelraRio.Common.ServiceDefinition
{
    public interface IConnectivityMonitor
    {
        void StartMonitoringConnection();

        void StopMonitoringConnection();
    }
}
