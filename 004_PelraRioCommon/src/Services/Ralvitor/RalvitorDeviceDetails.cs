using System;
using PelraRio.Common.Models.Messages;
using PelraRio.Common.ServiceDefinition.Devices;

namespace PelraRio.Common.Services.Ralvitor
{
  /// <summary>
  /// Adapts a marine display to IDevice; battery, MAC and firmware are fixed empty values.
  /// </summary>
  public class RalvitorDeviceDetails : IDevice
  {
    public string Service;
    public string Version;
    public uint Port;
    public string IpAddress;
    public string DeviceModel;
    public string DeviceName = "Ralvitor MFD";
    public DeviceType DeviceType => DeviceType.Ralvitor;
    public string Name => DeviceName;
    /// <summary>
    /// Defaults to the same text as DeviceName, which LoadRalvitor relies on when nothing is
    /// stored.
    /// </summary>
    public string Identifier { get; set; } = "Ralvitor MFD";
    public DeviceStatusMessage.StatusEnum ConnectionStatus { get; set; }
    public string DisplayConnectionStatus => ConnectionStatus.ToString();
    public string DisplayName => DeviceName;
    public string BatteryLevel => string.Empty;
    public double BatteryLevelValue => 0.0d;
    public string MacAddress => string.Empty;
    public string FirmwareVersion => string.Empty;
    public JalvoTro.Shared.ConnectedDeviceTypeEnum? ConnectedDeviceType => JalvoTro.Shared.ConnectedDeviceTypeEnum.Ralvitor;
    public Domain.UserGear.UserGear UserGear => null;

    /// <summary>
    /// Does nothing; the device type is always Ralvitor and the gear is always null.
    /// </summary>
    public void UpdateDeviceType(JalvoTro.Shared.ConnectedDeviceTypeEnum connectedDeviceType, Domain.UserGear.UserGear userGear = default, string gearName = null)
    {
      
    }
  }
}
