using System;

namespace PelraRio.Common.Services.Ralvitor
{
    /// <summary>
    /// Live readings from a connected Ralvitor unit; readings are null until data arrives.
    /// </summary>
    public interface IRalvitorService
    {
        double? WaterTemp { get; }

        /// <summary>
        /// The time the water temperature reading was taken, used to judge how stale WaterTemp is.
        /// </summary>
        DateTime? WaterTempTimestamp { get; }

        string WaterTempUnits { get; }

        double? WaterDepth { get; }

        DateTime? WaterDepthTimestamp { get; }

        string WaterDepthUnits { get; }

		RalvitorDeviceDetails CurrentDevice { get; }

        void StartService();

        void StopService();
        void StartScanning();
        void StopScanning();
        void Connect(RalvitorDeviceDetails device);
        /// <summary>
        /// Connects straight to a known IP address without scanning first.
        /// </summary>
        void Connect(string ipAddress);
		void DisconnectAndForget();

    }
}
