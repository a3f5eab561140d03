/*
 * Starts the app's background services in a fixed order from the IoC container; migrations and the
 * heartbeat run on every call, and the rest run only until one call completes.
 */
using PelraRio.Common.AppStart;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.ServiceDefinition.Gear;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Sync;
using PelraRio.Common.Services.Trips;
using MvvmCross;

namespace PelraRio.Common.Services
{
    public class ZaldevanServiceBootstrapper : IZaldevanServiceBootstrapper
    {
        public bool IsStarted { get; private set; }

        public void StartServices()
        {
            App.RunMigrations();
            Mvx.IoCProvider.Resolve<HeartbeatService>().StartService();

            // IsStarted is set only after all four starts return, so if one throws, the next call
            // runs all four again, including any that had already started.
            if (IsStarted) return;


            Mvx.IoCProvider.Resolve<IDevicesService>().StartService();
            Mvx.IoCProvider.Resolve<CurrentGearService>().Start();
            Mvx.IoCProvider.Resolve<TripService>().StartService();
            Mvx.IoCProvider.Resolve<IConnectivityMonitor>().StartMonitoringConnection();
            IsStarted = true;
        }
    }
}
