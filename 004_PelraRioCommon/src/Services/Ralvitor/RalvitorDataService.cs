/*
 * Stores one Ralvitor device's connection details in preferences under four fixed keys:
 * LoadRalvitor rebuilds them, SaveRalvitor writes them and ClearRalvitor removes them. It also
 * defines two messenger messages carrying water temperature and depth readings with free-form unit
 * strings.
 */
using PelraRio.Common.ServiceDefinition;
using MvvmCross.Plugin.Messenger;
using System;

namespace PelraRio.Common.Services.Ralvitor
{
  public class RalvitorDataService : IRalvitorDataService
  {
    readonly IPreferencesProvider _preferencesProvider;

    public RalvitorDataService(IPreferencesProvider preferencesProvider)
    {
      // A null provider fails at construction instead of at first use.
      _preferencesProvider = preferencesProvider ?? throw new ArgumentNullException(nameof(preferencesProvider));
    }

    static class SettingsKeys
    {
      public const string Name = "Ralvitor.Name";
      public const string Identifier = "Ralvitor.Identifier";
      public const string IpAddress = "Ralvitor.IpAddress";
      public const string Port = "Ralvitor.Port";
    }

    /// <summary>
    /// IP address and port are required, and either being blank returns null. Any exception also
    /// yields null: a stored port of "abc" makes uint.Parse throw, so the result is null.
    /// </summary>
    public RalvitorDeviceDetails LoadRalvitor()
    {
      try
      {
        var ipAddressPref = _preferencesProvider.GetPreferenceString(SettingsKeys.IpAddress);
        if (string.IsNullOrWhiteSpace(ipAddressPref))
          return null;
        var portPref = _preferencesProvider.GetPreferenceString(SettingsKeys.Port);
        if (string.IsNullOrWhiteSpace(portPref))
          return null;
        var identifierPref = _preferencesProvider.GetPreferenceString(SettingsKeys.Identifier);
        var namePref = _preferencesProvider.GetPreferenceString(SettingsKeys.Name);
        var deets = new RalvitorDeviceDetails { IpAddress = ipAddressPref, Port = uint.Parse(portPref) };
        // A missing stored name or identifier keeps the class default "Ralvitor MFD".
        deets.Identifier = identifierPref ?? deets.Identifier;
        deets.DeviceName = namePref ?? deets.DeviceName;
        return deets;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// A blank name or identifier is not saved, so an older saved value stays; call ClearRalvitor
    /// first to drop it.
    /// </summary>
    public void SaveRalvitor(RalvitorDeviceDetails details)
    {
      // A null details object is ignored without error.
      if (details == null) return;

      try
      {
        // Keys are written one at a time, so if a later write throws, the earlier ones stay saved
        // and the error is only logged.
        _preferencesProvider.SavePreferenceString(SettingsKeys.IpAddress, details.IpAddress);
        _preferencesProvider.SavePreferenceString(SettingsKeys.Port, details.Port.ToString());

        if (!string.IsNullOrWhiteSpace(details.Identifier))
        {
          _preferencesProvider.SavePreferenceString(SettingsKeys.Identifier, details.Identifier);
        }

        if (!string.IsNullOrWhiteSpace(details.DeviceName))
        {
          _preferencesProvider.SavePreferenceString(SettingsKeys.Name, details.DeviceName);
        }
      }
      catch (Exception e)
      {
        LoggingService.LogException(e, "Error saving Ralvitor", null);
      }
    }

    /// <summary>
    /// No exception handling here, so provider errors reach the caller.
    /// </summary>
    public void ClearRalvitor()
    {
      _preferencesProvider.RemovePreference(SettingsKeys.Identifier);
      _preferencesProvider.RemovePreference(SettingsKeys.IpAddress);
      _preferencesProvider.RemovePreference(SettingsKeys.Name);
      _preferencesProvider.RemovePreference(SettingsKeys.Port);
    }
  }

  /// <summary>
  /// Carries one temperature reading and its unit label to messenger subscribers.
  /// </summary>
  public class WaterTemperatureMessage : MvxMessage
  {
    public double Temp { get; }
    public string Units { get; }

    public WaterTemperatureMessage(object sender, double temp, string units) : base(sender)
    {
      Temp = temp;
      Units = units;
    }
  }

  /// <summary>
  /// Carries one depth reading and its unit label to messenger subscribers.
  /// </summary>
  public class WaterDepthMessage : MvxMessage
  {
    public double Depth { get; }
    public string Units { get; }

    public WaterDepthMessage(object sender, double depth, string units) : base(sender)
    {
      Depth = depth;
      Units = units;
    }
  }
}
