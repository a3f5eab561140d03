/*
 * Routes every map operation to one of two SDK-specific services, chosen by setting EnabledSdk to
 * Esri or Google. The setter resolves the matching service from the MvvmCross container and keeps
 * it in a property. The private _mapService property then picks that service on each call.
 * EnabledSdk must therefore be set before any instance member is used, or the call throws
 * NotImplementedException. The static helpers need no instance: they read SDK-support attributes
 * off the MapLayer and BaseMap enum values to tell which layers and base maps an SDK can show.
 */
using PelraRio.Common.Attributes;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Services.Esri;
using PelraRio.Domain;
using MvvmCross;
using MvvmCross.Plugin.Location;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PelraRio.Common.Services.Mapping
{
  public class MapService : IMapService
  {
    /// <summary>
    /// Sdk is the constant "MapService.Sdk", built from the class name plus a dot.
    /// </summary>
    public struct SettingsKeys
    {
      const string Prefix = nameof(MapService) + ".";
      public const string Sdk = Prefix + nameof(Sdk);
    }

    #region IMapSdk implementations
    public IEsriService EsriService { get; private set; }
    public IGMapsService GMapsService { get; private set; }

    /// <summary>
    /// Assigning the current value returns before anything is resolved, and once set the value can
    /// never go back to null. Switching SDK resolves the new service but leaves the old one in its
    /// property; only _enabledSdk decides which one is used.
    /// </summary>
    public MapSdk? EnabledSdk
    {
      get => _enabledSdk;
      set
      {
        if (_enabledSdk == value)
          return;
        if (value == null)
        {
          throw new ArgumentNullException(nameof(EnabledSdk), "Cannot reset EnabledSdk");
        }
        else if (value == MapSdk.Esri)
        {
          EsriService = Mvx.IoCProvider.Resolve<IEsriService>();
        }
        else if (value == MapSdk.Google)
        {
          GMapsService = Mvx.IoCProvider.Resolve<IGMapsService>();
        }
        else
        {
          throw new ArgumentException(nameof(EnabledSdk), $"Unsupported MapSdk type {value}");
        }

        _enabledSdk = value;
      }
    }
    #endregion

    private MapSdk? _enabledSdk = null;

    /// <summary>
    /// Evaluated afresh on every access, so a change to EnabledSdk redirects the very next
    /// delegated call; while EnabledSdk is null every delegating member throws here.
    /// </summary>
    private IMapSdk _mapService => EnabledSdk switch
    {
      MapSdk.Esri => EsriService, MapSdk.Google => GMapsService, _ => throw new NotImplementedException()
    };

    public decimal MaxLatitude => _mapService.MaxLatitude;
    public decimal MaxLongitude => _mapService.MaxLongitude;

    /// <summary>
    /// Walks every MapLayer value and keeps those whose attribute lists mapSdk; a value whose
    /// attribute lookup returns null is left out. A new list is built on each call.
    /// </summary>
    public static IEnumerable<MapLayer> SupportedMapLayers(MapSdk mapSdk)
    {
      var result = new List<MapLayer>();

      foreach (var layer in Enum.GetValues(typeof(MapLayer)))
      {
        var layerInfo = ((MapLayer)layer).GetSupportedSdksAttribute();

        if (layerInfo?.SupportsSdk(mapSdk) == true)
        {
          result.Add((MapLayer)layer);
        }
      }

      return result;
    }

    /// <summary>
    /// An empty mapLayers gives true. Otherwise it returns false at the first layer missing from
    /// the supported list: with only A and B supported, {A} gives true and {A, C} stops at C with
    /// false.
    /// </summary>
    public static bool SupportsMapLayers(MapSdk mapSdk, IEnumerable<MapLayer> mapLayers)
    {
      var supportedLayers = SupportedMapLayers(mapSdk);

      foreach (var layer in mapLayers)
      {
        if (false == supportedLayers.Contains(layer))
          return false;
      }

      return true;
    }

    /// <summary>
    /// Same attribute scan as SupportedMapLayers, applied to BaseMap values.
    /// </summary>
    public static IEnumerable<BaseMap> SupportedBaseMaps(MapSdk mapSdk)
    {
      var result = new List<BaseMap>();

      foreach (var baseMap in Enum.GetValues(typeof(BaseMap)))
      {
        var baseMapInfo = ((BaseMap)baseMap).GetSupportedSdksAttribute();

        if (baseMapInfo?.SupportsSdk(mapSdk) == true)
        {
          result.Add((BaseMap)baseMap);
        }
      }

      return result;
    }

    public static bool SupportsBaseMap(MapSdk mapSdk, BaseMap baseMap)
    {
      var supportedMaps = SupportedBaseMaps(mapSdk);

      return supportedMaps.Contains(baseMap);
    }

    /// <summary>
    /// This and the members below pass straight through to the selected SDK service, adding no
    /// checks of their own.
    /// </summary>
    public bool AddToTripPath(PathSegment currentPathSegment, double pathWidth)
    {
      return _mapService.AddToTripPath(currentPathSegment, pathWidth);
    }

    public Task ToggleMapLayer(MapLayerAttribute layerInfo, bool visible)
    {
      return _mapService.ToggleMapLayer(layerInfo, visible);
    }

    public void SetUserLocation(MvxCoordinates location)
    {
      _mapService.SetUserLocation(location);
    }

    public Task<MapInit> InitializeMap(double initialLatitude, double initialLongitude)
    {
      return _mapService.InitializeMap(initialLatitude, initialLongitude);
    }

    public Task SetMapStyle(BaseMap mapStyle)
    {
      return _mapService.SetMapStyle(mapStyle);
    }

    public Task DrawPinnedWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
    {
      return _mapService.DrawPinnedWaypoints(waypoints);
    }

    public Task DrawHistoricalWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
    {
      return _mapService.DrawHistoricalWaypoints(waypoints);
    }

    public Task DrawTripWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
    {
      return _mapService.DrawTripWaypoints(waypoints);
    }

    public Task DrawPackWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
    {
      return _mapService.DrawPackWaypoints(waypoints);
    }

    public Task DrawTripWaypoint(IWaypointForDrawing waypoint)
    {
      return _mapService.DrawTripWaypoint(waypoint);
    }

    public void SetUserLocationEnabled(bool enabled, MvxCoordinates currentLocation = null)
    {
      _mapService.SetUserLocationEnabled(enabled, currentLocation);
    }

    public void ClearTripPath()
    {
      _mapService.ClearTripPath();
    }

    public void ClearTripWaypoints()
    {
      _mapService.ClearTripWaypoints();
    }

    public void ClearHistoricalWaypoints()
    {
      _mapService.ClearHistoricalWaypoints();
    }

    public void ClearPackWaypoints()
    {
      _mapService.ClearPackWaypoints();
    }

    public Task<Rect> GetRectForPackWaypoints()
    {
      return _mapService.GetRectForPackWaypoints();
    }
  }
}
