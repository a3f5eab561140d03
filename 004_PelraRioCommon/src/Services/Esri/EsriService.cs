/*
 * Manages an ArcGIS Runtime map and the graphics drawn over it. A token is fetched through the
 * app's API service and installed as the only credential, then a web map is loaded and overlays
 * are attached for the user's position, the trip path and four waypoint groups. Callers switch
 * layers and base maps by layer attributes, which can fire time-animation events and add or remove
 * legend entries. Waypoints are tracked per overlay in id-keyed dictionaries, so a later draw
 * updates, adds or removes graphics in place. Trip points arrive in batches and are stitched into
 * polylines of at most 50 points, solid or dotted depending on gaps, and the newest polyline is
 * replaced as it grows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using JalvoTro.Shared;
using JalvoTro.Web.Api.Models;
using PelraRio.Common.Attributes;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Models.Mapping.Tools;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.Services.Api;
using PelraRio.Common.Services.Mapping;
using PelraRio.Domain;
using MoreLinq;
using MvvmCross;
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;
using Esri.ArcGISRuntime;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Http;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Security;
using Esri.ArcGISRuntime.Symbology;
using Esri.ArcGISRuntime.UI;
using Color = System.Drawing.Color;
using Map = Esri.ArcGISRuntime.Mapping.Map;

namespace PelraRio.Common.Services.Esri
{
	public class EsriService : IEsriService, IMapSdk
	{
		/// <summary>
		/// Private exception type, created only to be logged when a legend sublayer has no
		/// unique-value renderer; it is never thrown.
		/// </summary>
		class EsriException : Exception
		{
			public EsriException(string message) : base(message)
			{
			}
		}
		
		#region Constants and Member Variables

		/// <summary>
		/// Public overlay list. AddGraphicsOverlays fills it, the snapshot methods remove and
		/// restore members, and SetUserLocationEnabled inserts by position, so the order of entries
		/// matters.
		/// </summary>
		public GraphicsOverlayCollection GraphicsOverlays { get; private set; } = new GraphicsOverlayCollection();

		/// <summary>
		/// Passed as the scale of the initial Viewpoint, so a larger value shows a wider area.
		/// </summary>
		private const double _defaultZoom = 9000;
		/// <summary>
		/// Server URI that ResetCredential registers the token credential against.
		/// </summary>
		private const string _serviceUrl = @"https://labs-portal.example/sharing/rest/content/items/00000000000000000000000000000000?f=json";
		/// <summary>
		/// Web map that GetMap loads.
		/// </summary>
		private const string _zaldevanMapUrl = @"https://maps-portal.example/apps/mapviewer/index.html?webmap=00000000000000000000000000000000";

		/// <summary>
		/// Keyed by file name only, so the width and height of the first request for a file stick
		/// for every later request. Callers get the shared instance back.
		/// </summary>
		private readonly Dictionary<string, PictureMarkerSymbol> _cachedMapSymbols = new Dictionary<string, PictureMarkerSymbol>();

		private BaseMap _currentMapStyle;
		private Map _map;

		private const int MaxEnvelopeRetries = 20;

		/// <summary>
		/// Solid colour for gap-free path stretches; the next colour is for the dotted stretches
		/// drawn across gaps.
		/// </summary>
		private readonly Color _pathColor = Color.FromArgb(255, 38, 168, 224);
		private readonly Color _dashedColor = Color.FromArgb(255, 135, 197, 224);

		/// <summary>
		/// Holds one polyline graphic per drawn segment; the last graphic may be replaced while its
		/// segment is still growing.
		/// </summary>
		private readonly GraphicsOverlay _pathOverlay = new GraphicsOverlay();
		/// <summary>
		/// Holds the user dot created in AddGraphicsOverlays; only SetUserLocationEnabled(true)
		/// puts this overlay into GraphicsOverlays.
		/// </summary>
		private readonly GraphicsOverlay _userLocationOverlay = new GraphicsOverlay();

		/// <summary>
		/// When a segment reaches this count it is drawn and closed, and a new one starts from its
		/// last point, so the lines stay joined.
		/// </summary>
		private const int _maxPointsPerLine = 50;
		/// <summary>
		/// Points of the polyline currently being grown; this state carries over between
		/// AddToTripPath calls.
		/// </summary>
		private List<PathPoint> _currentPathSegment;
		/// <summary>
		/// Whether the current segment is dotted; null means the next comparison between points
		/// decides.
		/// </summary>
		private bool? _currentSegmentIsDashed;
		/// <summary>
		/// Point collection behind the newest path graphic, refilled when that graphic is replaced.
		/// </summary>
		private PointCollection _currentPointCollection;

		/// <summary>
		/// Each dictionary maps waypoint id to its graphic in the overlay declared next to it;
		/// DrawWaypoints uses it to update and prune.
		/// </summary>
		private readonly Dictionary<int, Graphic> _historicalWaypointGraphics = new Dictionary<int, Graphic>();
		private readonly GraphicsOverlay _historicalWaypointMarkers = new GraphicsOverlay();

		private readonly Dictionary<int, Graphic> _tripWaypointGraphics = new Dictionary<int, Graphic>();
		private readonly GraphicsOverlay _tripWaypointMarkers = new GraphicsOverlay();

		private readonly Dictionary<int, Graphic> _pinnedWaypointGraphics = new Dictionary<int, Graphic>();
		private readonly GraphicsOverlay _pinnedWaypointMarkers = new GraphicsOverlay();

		private readonly Dictionary<int, Graphic> _packWaypointGraphics = new Dictionary<int, Graphic>();
		private readonly GraphicsOverlay _packWaypointMarkers = new GraphicsOverlay();

		#endregion

		#region Delegates and Events

		/// <summary>
		/// Raised with the layer when an animated, time-aware layer becomes visible.
		/// </summary>
		public event EventHandler<ITimeAware> StartAnimatingTime;

		public event EventHandler StopAnimatingTime;

		#endregion

		#region Properties

		/// <summary>
		/// Fixed latitude and longitude bounds in degrees exposed to callers.
		/// </summary>
		public decimal MaxLatitude { get => 85; }
		public decimal MaxLongitude { get => 180; }

		/// <summary>
		/// At most one entry per layer MapId, kept in step with layer visibility by
		/// ToggleLayerLegend.
		/// </summary>
		public MvxObservableCollection<LegendForLayer> Legends { get; private set; } = new MvxObservableCollection<LegendForLayer>();
		
		#endregion

		/// <summary>
		/// Runs once per process and hooks every ArcGIS HTTP request: when a network credential is
		/// registered for the URI and no Authorization header is present, it adds an HTTP Basic
		/// header from the ISO-8859-1 bytes of "user:password" in base64.
		/// </summary>
		static EsriService()
		{
			ArcGISHttpClientHandler.HttpRequestBegin += (sender, e) =>
			{
				var credential = AuthenticationManager.Current.FindCredential(e.RequestUri, AuthenticationType.NetworkCredential);
				// Requests with no matching network credential pass through unchanged.
				if (!(credential is ArcGISNetworkCredential networkCredential)) return;
				// A header that is already set is kept.
				if (e.Headers.Contains("Authorization")) return;
				var credentials = networkCredential.Credentials.GetCredential(e.RequestUri, "Basic");
				byte[] authBytes = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes($"{credentials.UserName}:{credentials.Password}");
				e.Headers.Add("Authorization", $"Basic {Convert.ToBase64String(authBytes)}");
			};
		}

		/// <summary>
		/// The credential is set before loading so the web map request can use the token; if
		/// fetching the token fails, the map still loads without it.
		/// </summary>
		public async Task<MapInit> InitializeMap(double initialLatitude, double initialLongitude)
		{
			await SetInitialCredential();
			Map map = await GetMap(initialLatitude, initialLongitude);
			return new EsriMapInit(map, initialLatitude, initialLongitude);
		}

		private async Task SetInitialCredential()
		{
			// Resolved from the MvvmCross IoC container on each call.
			ApiService apiService = Mvx.IoCProvider.Resolve<ApiService>();
			ApiServiceResult<EsriTokenModel> tokenApiRequest = await apiService.GetEsriToken();

			if (tokenApiRequest.Failure)
			{
				tokenApiRequest.LogServiceResult("Error getting EsriToken from api when setting initial Esri credentials");
				return;
			}

			ResetCredential(tokenApiRequest.Payload.Token);
		}

		/// <summary>
		/// Static, so it changes the process-wide AuthenticationManager. Blank tokens are ignored,
		/// and a token that is already registered causes an early return. Otherwise every
		/// registered credential is removed, of any type, then one SSL token credential is added
		/// for the service URI.
		/// </summary>
		public static void ResetCredential(string newToken)
		{
			if (string.IsNullOrWhiteSpace(newToken)) return;
			
			// Check if current credential is still up to date
			if (AuthenticationManager.Current.Credentials.Where(c => c is ArcGISTokenCredential).Any(c => (c as ArcGISTokenCredential)?.Token == newToken)) return;

			// Check for any existing credentials
			if (AuthenticationManager.Current.Credentials.Any())
			{
				// Have to remove existing credentials first then add the new one
				for (int index = AuthenticationManager.Current.Credentials.Count() - 1; index >= 0; index--)
				{
					try
					{
						// Walking from the end means each removal cannot shift the indexes still
						// to be visited; one failed removal is logged and the loop goes on.
						Credential currentCredential = AuthenticationManager.Current.Credentials.ElementAt(index);
						AuthenticationManager.Current.RemoveCredential(currentCredential);
					}
					catch (Exception ex)
					{
						ex.LogException("Failed to remove Esri credential");
					}
				}
			}
			
			// Should always be able to add the new credential without having to worry about existing ones because of the condition at the top of the function
			AuthenticationManager.Current.AddCredential(new ArcGISTokenCredential(new Uri(_serviceUrl), newToken) { IsSsl = true });
		}

		/// <summary>
		/// Moves the dot only while its overlay is shown, as UpdateUserLocationGraphic checks.
		/// </summary>
		public void SetUserLocation(MvxCoordinates location)
		{
			UpdateUserLocationGraphic(location);
		}

		/// <summary>
		/// Attributes that are not Esri layer attributes are ignored. The layer is found by name
		/// when MapId is null and by id otherwise. Visible layers and their map-image sublayers are
		/// loaded, then animation and legend are updated. Every exception is logged here, so
		/// callers never see a failure.
		/// </summary>
		private async Task GetLayerAndSetVisible(MapLayerAttribute mapLayerInfo, bool visible)
		{
			try
			{
				EsriMapLayerAttribute esriInfo = mapLayerInfo as EsriMapLayerAttribute;

				if (esriInfo == null)
				{
					return;
				}
					
				Layer[] allLayers = _map?.AllLayers?.ToArray();
				Layer esriLayer = null;

				if (esriInfo.MapId == null)
				{
					esriLayer = _map?.AllLayers?.FirstOrDefault(l => l.Name == esriInfo.LayerName);
				}
				else
				{
					esriLayer = _map?.AllLayers?.FirstOrDefault(l => l.Id == esriInfo.MapId);
				}

				if (esriLayer == null)
				{
					// Fallback for the radar layer: it takes the second of the layers whose names
					// are not the three excluded names. With fewer than two such layers the index
					// throws, and the catch below logs it.
					if (esriInfo.LayerName == "Precipitation Radar")
					{
						var noaaOrUsgsLayers = _map.AllLayers.Where(l => l.Name != "USGS Historical Topographic Maps" && l.Name != "NOAA Chart Display Map Service" && l.Name != "USGS Topo Maps (Map Service)").ToArray();
						esriLayer = noaaOrUsgsLayers[1];
					}

					// If layer is still null even after trying to set it, then just return
					if (esriLayer == null)
					{ return; }
				}

				// Visibility is set before loading, so hidden layers are never loaded here.
				esriLayer.IsVisible = visible;

				if (esriLayer.IsVisible)
				{
					if (esriLayer.LoadStatus != LoadStatus.Loaded)
					{
						await esriLayer.LoadAsync();
					}

					var mapImageLayer = esriLayer as ArcGISMapImageLayer;

					if (mapImageLayer != null)
					{
						foreach (var sublayer in mapImageLayer.Sublayers)
						{
							if (sublayer.LoadStatus != LoadStatus.Loaded)
							{
								await sublayer.LoadAsync();
							}
						}
					}
				}

				// Runs for hidden layers too, so their animation stops and their legend entry is
				// removed.
				ToggleLayerAnimation(esriLayer, esriInfo);
				await ToggleLayerLegend(esriLayer, esriInfo);
			}
			catch (Exception ex)
			{
				ex.LogException($"Error settings layer (id: {mapLayerInfo}) visibility ({visible}) in Esri Service");
			}
		}

		public Task ToggleMapLayer(MapLayerAttribute mapLayerInfo, bool visible)
		{
			return GetLayerAndSetVisible(mapLayerInfo, visible);
		}

		/// <summary>
		/// Acts only when the attribute is marked Animated and the layer implements ITimeAware; it
		/// starts animating when the layer is visible and stops otherwise.
		/// </summary>
		private void ToggleLayerAnimation(Layer layer, EsriMapLayerAttribute layerInfo)
		{
			if (layerInfo.Animated && layer is ITimeAware aware)
			{
				if (layer.IsVisible)
				{
					StartAnimatingTime?.Invoke(this, aware);
				}
				else
				{
					StopAnimatingTime?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Acts only for ShowLegend attributes on map-image layers that have sublayers. It loads
		/// the sublayer at SublayerLegendIndex, requires a UniqueValueRenderer, and adds or removes
		/// one Legends entry keyed by MapId, so repeated shows never duplicate an entry.
		/// </summary>
		private async Task ToggleLayerLegend(Layer esriLayer, EsriMapLayerAttribute layerInfo)
		{
			if (layerInfo.ShowLegend)
			{
				if (esriLayer is ArcGISMapImageLayer esriMapImageLayer)
				{
					if (esriMapImageLayer.Sublayers.Count > 0)
					{
						// An index beyond the sublayer count throws, and GetLayerAndSetVisible
						// catches and logs it.
						var sublayerForLegend = esriMapImageLayer.Sublayers[layerInfo.SublayerLegendIndex];

						if (sublayerForLegend.LoadStatus != LoadStatus.Loaded)
						{
							await sublayerForLegend.LoadAsync();
						}

						var legendValueRenderer = sublayerForLegend.Renderer as UniqueValueRenderer;

						if (legendValueRenderer == null)
						{
							// Log exception
							LoggingService.LogException(new EsriException($"Renderer was null when toggling map layer ({esriLayer.Id}) legend"));
							return;
						}

						// Add sublayer legend to sublayer list
						if (esriLayer.IsVisible && !Legends.Any(l => l.LayerId == layerInfo.MapId))
						{
							Legends.Add(new LegendForLayer(layerInfo.MapId, sublayerForLegend.Name, legendValueRenderer, layerInfo.LegendType));
						}
						else if (!esriLayer.IsVisible && Legends.Any(l => l.LayerId == layerInfo.MapId))
						{
							Legends.Remove(Legends.First(l => l.LayerId == layerInfo.MapId));
						}
					}
				}
			}
		}

		/// <summary>
		/// Stores the loaded map in _map, centres it on the given coordinates at the default scale,
		/// retries loading whenever its status turns FailedToLoad, and attaches the overlays.
		/// Exceptions reach the InitializeMap caller.
		/// </summary>
		private async Task<Map> GetMap(double initialLatitude, double initialLongitude)
		{
			try
			{
				_map = await Map.LoadFromUriAsync(new Uri(_zaldevanMapUrl));
				_map.InitialViewpoint = new Viewpoint(initialLatitude, initialLongitude, _defaultZoom);

				// Registered after LoadFromUriAsync completes, so it only reacts to later load
				// failures.
				_map.LoadStatusChanged += async (sender, e) =>
				{
					if (e.Status == LoadStatus.FailedToLoad)
					{
						await _map.RetryLoadAsync();
					}
				};

				await AddGraphicsOverlays();

				return _map;
			}
			catch (Exception)
			{
				throw;
			}
		}
		
		/// <summary>
		/// Each property looks the layer up from the first Esri info of its MapLayer; it is null
		/// before the map loads or when the layer is absent.
		/// </summary>
		public Layer SevenDayStreamflowLayer => FindLayer(MapLayer.SevenDayStreamflow.GetEsriLayerInfo()[0]);

		public Layer EastCoastTideStations => FindLayer(MapLayer.TideStations.GetEsriLayerInfo()[0]);

		// A layer with no MapId is found by its name, as ToggleMapLayer finds it.
		private Layer FindLayer(EsriMapLayerAttribute info) => _map?.AllLayers
			?.FirstOrDefault(l => info.MapId == null ? l.Name == info.LayerName : l.Id == info.MapId);

		/// <summary>
		/// Does nothing before the map loads or when the style is unchanged. The three layer-backed
		/// styles are toggled so exactly one is visible, and any other style hides all three and
		/// replaces the Basemap. The initial viewpoint is saved and restored around the switch. If
		/// the Basemap switch throws, the style is not recorded, so the same request is tried again
		/// next time.
		/// </summary>
		public async Task SetMapStyle(BaseMap mapStyle)
		{
			if (_map == null || _currentMapStyle == mapStyle)
			{
				return;
			}

			try
			{
				Viewpoint ivp = _map.InitialViewpoint;

				// For example, choosing USGS turns NOAA off, USGS on and PaperContour off.
				if (mapStyle == BaseMap.NOAA)
				{
					await ToggleMapLayer(BaseMap.NOAA.GetEsriLayerInfo()[0], true);
					await ToggleMapLayer(BaseMap.USGS.GetEsriLayerInfo()[0], false);
					await ToggleMapLayer(BaseMap.PaperContour.GetEsriLayerInfo()[0], false);
				}
				else if (mapStyle == BaseMap.USGS)
				{
					await ToggleMapLayer(BaseMap.NOAA.GetEsriLayerInfo()[0], false);
					await ToggleMapLayer(BaseMap.USGS.GetEsriLayerInfo()[0], true);
					await ToggleMapLayer(BaseMap.PaperContour.GetEsriLayerInfo()[0], false);
				}
				else if (mapStyle == BaseMap.PaperContour)
				{
					await ToggleMapLayer(BaseMap.NOAA.GetEsriLayerInfo()[0], false);
					await ToggleMapLayer(BaseMap.USGS.GetEsriLayerInfo()[0], false);
					await ToggleMapLayer(BaseMap.PaperContour.GetEsriLayerInfo()[0], true);
				}
				else
				{
					await ToggleMapLayer(BaseMap.NOAA.GetEsriLayerInfo()[0], false);
					await ToggleMapLayer(BaseMap.USGS.GetEsriLayerInfo()[0], false);
					await ToggleMapLayer(BaseMap.PaperContour.GetEsriLayerInfo()[0], false);
					_map.Basemap = new Basemap(mapStyle.ToEsriStyle());
				}
				
				_currentMapStyle = mapStyle;
				_map.InitialViewpoint = ivp;
			}
			catch (Exception ex)
			{
				ex.LogException("Error setting map style in Esri Service");
			}
		}

		/// <summary>
		/// Returns the union of the path extent and the trip-waypoint extent, so the result covers
		/// both the route and its markers.
		/// </summary>
		public async Task<Rect> GetRectForTrip()
		{
			Envelope pathEnvelope = await GetEnvelopeForOverlay(_pathOverlay);
			Envelope waypointEnvelope = await GetEnvelopeForOverlay(TripWaypointsOverlay);
			Envelope tripEnvelope = SumEnvelopes(pathEnvelope, waypointEnvelope);

			return tripEnvelope.ToRect();
		}

		/// <summary>
		/// With no tracked pack graphic the result is a null Rect and no extent is read.
		/// </summary>
		public async Task<Rect> GetRectForPackWaypoints()
		{
			if (!PackWaypointGraphics.Any())
			{
				return await Task.FromResult<Rect>(null);
			}

			Envelope envelope = await GetEnvelopeForOverlay(PackWaypointsOverlay);

			return envelope.ToRect();
		}

		/// <summary>
		/// Polls while the extent is null or has zero area. A null extent passes the test because
		/// null equals null. After 20 rounds of 50 ms it returns whatever it has, so an overlay
		/// whose graphics share one point waits the full time and returns that point.
		/// </summary>
		private async Task<Envelope> GetEnvelopeForOverlay(GraphicsOverlay overlay)
		{
			Envelope envelope = overlay.Extent;

			var retries = 0;

			// If envelope is not drawn yet give a little delay before checking again (max 1 second)
			while (envelope?.XMin == envelope?.XMax && envelope?.YMin == envelope?.YMax && retries++ < MaxEnvelopeRetries)
			{
				// .05 seconds
				await Task.Delay(50);
				envelope = overlay.Extent;
			}

			return envelope;
		}

		/// <summary>
		/// Bounding box of both envelopes, including Z. A null side yields the other one, and the
		/// spatial reference comes from the first.
		/// </summary>
		private Envelope SumEnvelopes(Envelope env1, Envelope env2)
		{
			if (env1 == null) return env2;
			if (env2 == null) return env1;

			return new Envelope(
				Math.Min(env1.XMin, env2.XMin),
				Math.Min(env1.YMin, env2.YMin),
				Math.Max(env1.XMax, env2.XMax),
				Math.Max(env1.YMax, env2.YMax),
				Math.Min(env1.ZMin, env2.ZMin),
				Math.Max(env1.ZMax, env2.ZMax),
				env1.SpatialReference
				);
		}

		/// <summary>
		/// Builds the manifest resource name of an embedded image from its file name.
		/// </summary>
		private string PathForResource(string fileName)
		{
			return $"PelraRio.Common.EsriResources." + fileName;
		}

		/// <summary>
		/// Loads the image from an embedded resource the first time and caches it; later calls
		/// ignore width and height. Changing the returned symbol, such as its OffsetY, changes
		/// every graphic that shares it.
		/// </summary>
		private async Task<PictureMarkerSymbol> GetImageFromAssembly(string fileName, double width, double height)
		{
			if (_cachedMapSymbols.ContainsKey(fileName))
			{
				return _cachedMapSymbols[fileName];
			}

			Assembly currentAssembly = Assembly.GetExecutingAssembly();

			string resourcePath = PathForResource(fileName);

			Stream resourceStream = currentAssembly.GetManifestResourceStream(resourcePath);

			PictureMarkerSymbol symbol = await PictureMarkerSymbol.CreateAsync(resourceStream);
			symbol.Width = width;
			symbol.Height = height;

			_cachedMapSymbols.Add(fileName, symbol);
			return symbol;
		}

		public GraphicsOverlay TripWaypointsOverlay { get => _tripWaypointMarkers; }
		public GraphicsOverlay HistoricalWaypointsOverlay { get => _historicalWaypointMarkers; }
		public GraphicsOverlay PinnedWaypointsOverlay { get => _pinnedWaypointMarkers; }
		public GraphicsOverlay PackWaypointsOverlay { get => _packWaypointMarkers; }
		private Dictionary<int, Graphic> PackWaypointGraphics { get => _packWaypointGraphics; }

		/// <summary>
		/// Updates the graphic when its id is already tracked, otherwise creates one with
		/// WaypointId (when present), WaypointType and WaypointPhotoName attributes. On update the
		/// symbol changes only if the type string differs, while the photo name and position are
		/// always refreshed. Failures are logged with the waypoint's details.
		/// </summary>
		private async Task DrawWaypoint(IWaypointForDrawing waypoint, GraphicsOverlay targetOverlay, Dictionary<int, Graphic> overlayDict)
		{
			try
			{
				string pinName = waypoint.GetImageName();

				// Pins are shifted up 10 units.
				int yOffset = 10;

				if (waypoint.Id.HasValue && overlayDict?.ContainsKey(waypoint.Id.Value) == true)
				{
					Graphic targetModify = overlayDict[waypoint.Id.Value];

					if (waypoint.WaypointType.ToString() != (string)targetModify.Attributes["WaypointType"])
					{
						targetModify.Attributes["WaypointType"] = waypoint.WaypointType.ToString();
						var pin = await GetImageFromAssembly(pinName, 30, 30);
						pin.OffsetY = yOffset;
						targetModify.Symbol = pin;
					}

					targetModify.Attributes["WaypointPhotoName"] = waypoint.PhotoFileName;

					// Decimal coordinates are converted to double before ToMapPoint.
					var coords = new MvxCoordinates
					{
						Latitude = (double)waypoint.Latitude,
						Longitude = (double)waypoint.Longitude
					};

					targetModify.Geometry = coords.ToMapPoint();
				}
				else
				{
					Dictionary<string, object> attributes = new Dictionary<string, object>();

					if (waypoint.Id.HasValue)
					{
						attributes.Add("WaypointId", waypoint.Id.Value);
					}

					attributes.Add("WaypointType", waypoint.WaypointType.ToString());
					attributes.Add("WaypointPhotoName", waypoint.PhotoFileName);

					var pin = await GetImageFromAssembly(pinName, 30, 30);
					pin.OffsetY = yOffset;

					var coords = new MvxCoordinates
					{
						Latitude = (double)waypoint.Latitude,
						Longitude = (double)waypoint.Longitude
					};

					var newGraphic = new Graphic(coords.ToMapPoint(), attributes.Keys.Count > 0 ? attributes : null, pin);

					targetOverlay.Graphics.Add(newGraphic);

					// With a null dictionary, as DrawTripWaypoint passes, the new graphic is not
					// tracked by id.
					if (waypoint.Id.HasValue && overlayDict != null)
					{
						overlayDict[waypoint.Id.Value] = newGraphic;
					}
				}
			}
			catch (Exception ex)
			{
				Dictionary<string, string> extras = new Dictionary<string, string>
				{
					["type"] = waypoint.WaypointType.ToString(),
					["id"] = waypoint.Id.ToString(),
					["coords"] = $"{waypoint.Latitude}, {waypoint.Longitude}",
					["pinned"] = waypoint.Pinned.ToString()
				};
				ex.LogException("Failure drawing waypoint", extras);
			}
		}

		/// <summary>
		/// Adds one dot graphic at (0, 0) to the user overlay on each call;
		/// UpdateUserLocationGraphic only ever moves the first. Existing overlays are skipped.
		/// </summary>
		private async Task AddGraphicsOverlays()
		{
			var userLocationSymbol = await GetImageFromAssembly("blue-dot.png", 25, 25);
			var userLocationGraphic = new Graphic(new MapPoint(0, 0), userLocationSymbol);
			_userLocationOverlay.Graphics.Add(userLocationGraphic);

			// The order of adding sets the stacking, with later overlays drawn above earlier ones.
			if (!GraphicsOverlays.Contains(_pathOverlay))
				GraphicsOverlays.Add(_pathOverlay);

			if (!GraphicsOverlays.Contains(_historicalWaypointMarkers))
				GraphicsOverlays.Add(_historicalWaypointMarkers);

			if (!GraphicsOverlays.Contains(_pinnedWaypointMarkers))
				GraphicsOverlays.Add(_pinnedWaypointMarkers);

			if (!GraphicsOverlays.Contains(_tripWaypointMarkers))
				GraphicsOverlays.Add(_tripWaypointMarkers);

			if (!GraphicsOverlays.Contains(_packWaypointMarkers))
				GraphicsOverlays.Add(_packWaypointMarkers);
		}

		/// <summary>
		/// Removes the pinned, historical and pack markers and the user dot, leaving the path and
		/// trip markers for the snapshot. Call SnapshotComplete afterwards to restore them.
		/// </summary>
		public void PrepareForSnapshot()
		{
			try
			{
				if (GraphicsOverlays.Contains(_pinnedWaypointMarkers))
				{
					GraphicsOverlays.Remove(_pinnedWaypointMarkers);
				}

				if (GraphicsOverlays.Contains(_historicalWaypointMarkers))
				{
					GraphicsOverlays.Remove(_historicalWaypointMarkers);
				}

				if (GraphicsOverlays.Contains(_packWaypointMarkers))
				{
					GraphicsOverlays.Remove(_packWaypointMarkers);
				}

				SetUserLocationEnabled(false);
			}
			catch (Exception ex)
			{
				ex.LogException("Error preparing for snapshot in Esri Service");
			}
		}

		/// <summary>
		/// Restores what PrepareForSnapshot removed, appending at the end, so the order becomes
		/// path, user dot, trip, pinned, historical, pack.
		/// </summary>
		public void SnapshotComplete()
		{
			try
			{
				SetUserLocationEnabled(true);

				if (!GraphicsOverlays.Contains(_pinnedWaypointMarkers))
				{
					GraphicsOverlays.Add(_pinnedWaypointMarkers);
				}

				if (!GraphicsOverlays.Contains(_historicalWaypointMarkers))
				{
					GraphicsOverlays.Add(_historicalWaypointMarkers);
				}
				
				if (!GraphicsOverlays.Contains(_packWaypointMarkers))
				{
					GraphicsOverlays.Add(_packWaypointMarkers);
				}
			}
			catch (Exception ex)
			{
				ex.LogException("Error tearing down snapshot in Esri Service");
			}
		}

		/// <summary>
		/// Inserts the dot overlay at index 1 when the path overlay is present, else at 0, so the
		/// dot sits just above the path. When disabling, currentLocation is ignored.
		/// </summary>
		public void SetUserLocationEnabled(bool enabled, MvxCoordinates currentLocation = null)
		{
			try
			{
				if (!enabled)
				{
					if (GraphicsOverlays.Contains(_userLocationOverlay))
					{
						GraphicsOverlays.Remove(_userLocationOverlay);
					}
				}
				else
				{
					int pathOverlayIndexOffset = GraphicsOverlays.Contains(_pathOverlay) ? 1 : 0;

					if (!GraphicsOverlays.Contains(_userLocationOverlay))
					{
						GraphicsOverlays.Insert(pathOverlayIndexOffset, _userLocationOverlay);
					}

					if (currentLocation != null)
					{
						UpdateUserLocationGraphic(currentLocation);
					}
				}
			}
			catch (Exception ex)
			{
				ex.LogException($"Error settings user location to {enabled} Esri Service");
			}
		}

		/// <summary>
		/// Does nothing while the dot overlay is not shown, so positions sent while disabled are
		/// dropped, not queued.
		/// </summary>
		private void UpdateUserLocationGraphic(MvxCoordinates location)
		{
			try
			{
				if (GraphicsOverlays.Contains(_userLocationOverlay) && _userLocationOverlay.Graphics.Any())
				{
					Graphic userLocationGraphic = _userLocationOverlay.Graphics.First();
					var coords = new MvxCoordinates { Latitude = location.Latitude, Longitude = location.Longitude };
					userLocationGraphic.Geometry = coords.ToMapPoint();
				}
			}
			catch (Exception ex)
			{
				ex.LogException("Error setting user location coordinates in Esri Service");
			}
		}

		#region Trip and Waypoints

		/// <summary>
		/// Resets the segment state so the next AddToTripPath starts a fresh path. That call begins
		/// with anyDrawn false, so no old graphic is replaced.
		/// </summary>
		public void ClearTripPath()
		{
			try
			{
				_pathOverlay.Graphics.Clear();
				_currentSegmentIsDashed = null;
				_currentPathSegment = null;
			}
			catch (Exception ex)
			{
				ex.LogException("Error clearing trip path in Esri Service");
			}
		}

		/// <summary>
		/// Sorts trip graphics by distance to the coordinates and returns the WaypointId of the
		/// nearest two; a slot stays null if that graphic is missing or has no id. With
		/// excludeDuplicates, neighbours in the sorted list with exactly equal geometry are
		/// collapsed.
		/// </summary>
		private (int? wayptID1, int? wayptID2) GetClosestTripWaypointsForCoordinates(MvxCoordinates coordinates, bool excludeDuplicates)
		{
			(int?, int?) waypointIds = (null, null);
			
			List<Graphic> sortedWaypoints = _tripWaypointMarkers.Graphics.OrderBy(t => GeometryEngine.Distance(t.Geometry, coordinates.ToMapPoint())).ToList();

			if (excludeDuplicates)
			{
				for (var count = 0; count < sortedWaypoints.Count - 1; count++)
				{
					if (sortedWaypoints[count].Geometry.Equals(sortedWaypoints[count + 1].Geometry, 0))
					{
						sortedWaypoints.RemoveAt(count);
						// Stepping back re-checks the same index against its new neighbour; for
						// [A, A', B] with A equal to A', A is removed and A' is then compared with
						// B.
						count--;
					}
				}
			}

			List<Graphic> closestWayptGraphics = sortedWaypoints.Take(2).ToList();

			if (closestWayptGraphics.Count > 0)
			{
				if (closestWayptGraphics[0].Attributes.ContainsKey("WaypointId"))
				{
					waypointIds.Item1 = (int)closestWayptGraphics[0].Attributes["WaypointId"];
				}

				if (closestWayptGraphics.Count > 1 && closestWayptGraphics[1].Attributes.ContainsKey("WaypointId"))
				{
					waypointIds.Item2 = (int)closestWayptGraphics[1].Attributes["WaypointId"];
				}
			}

			return waypointIds;
		}

		/// <summary>
		/// Each wrapper routes a waypoint group to its own overlay and id dictionary.
		/// </summary>
		public async Task DrawPinnedWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
		{
			await DrawWaypoints(waypoints, _pinnedWaypointMarkers, _pinnedWaypointGraphics);
		}

		public async Task DrawHistoricalWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
		{
			await DrawWaypoints(waypoints, _historicalWaypointMarkers, _historicalWaypointGraphics);
		}

		public async Task DrawTripWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
		{
			await DrawWaypoints(waypoints, _tripWaypointMarkers, _tripWaypointGraphics);
		}

		public Task DrawPackWaypoints(IEnumerable<IWaypointForDrawing> waypoints)
		{
			return DrawWaypoints(waypoints, _packWaypointMarkers, _packWaypointGraphics);
		}

		public Task DrawTripWaypoint(IWaypointForDrawing waypoint)
		{
			return DrawWaypoint(waypoint, TripWaypointsOverlay, null);
		}

		/// <summary>
		/// Three passes: remove graphics without a WaypointId, which can never be matched; draw or
		/// update each waypoint; then drop tracked ids missing from the input. For example, tracked
		/// ids 1, 2, 3 with input ids 2, 3, 4 update 2 and 3, create 4 and remove 1. The input is
		/// enumerated more than once.
		/// </summary>
		public async Task DrawWaypoints(IEnumerable<IWaypointForDrawing> waypoints, GraphicsOverlay targetOverlay, Dictionary<int, Graphic> layerDict)
		{
			// Remove waypoints that have no id
			if (targetOverlay?.Graphics != null)
			{
				foreach (Graphic ug in targetOverlay.Graphics.Where(g => !g.Attributes.ContainsKey("WaypointId")).ToList())
				{
					targetOverlay.Graphics.Remove(ug);
				}
			}

			// Draw each waypoint
			foreach (IWaypointForDrawing w in waypoints)
			{
				await DrawWaypoint(w, targetOverlay, layerDict);
			}

			if (layerDict != null)
			{
				// Check for any to remove
				HashSet<int> waypointIds = new HashSet<int>(waypoints.Where(w => w.Id.HasValue).Select(w => w.Id.Value));
				var graphicsToRemove = layerDict.Where(kvp => !waypointIds.Contains(kvp.Key)).Select(kvp => kvp.Value)
					.ToList();
				foreach (var g in graphicsToRemove)
				{
					targetOverlay?.Graphics?.Remove(g);
					// The graphic's WaypointId equals its dictionary key because DrawWaypoint
					// stores both from the same id.
					layerDict.Remove((int)(g.Attributes["WaypointId"]));
				}
			}
		}

		/// <summary>
		/// The overlay and its dictionary are cleared together, so later draws never try to update
		/// removed graphics.
		/// </summary>
		public void ClearTripWaypoints()
		{
			_tripWaypointMarkers?.Graphics?.Clear();
			_tripWaypointGraphics.Clear();
		}

		public void ClearHistoricalWaypoints()
		{
			_historicalWaypointMarkers?.Graphics?.Clear();
			_historicalWaypointGraphics.Clear();
		}

		public void ClearPackWaypoints()
		{
			_packWaypointMarkers?.Graphics?.Clear();
			_packWaypointGraphics.Clear();
		}

		/// <summary>
		/// Sorts the batch by timestamp and extends the current segment. It draws when the gap
		/// state flips, when 50 points are reached and at the end. It returns true when any
		/// consecutive pair in the batch has a gap, and false for an empty batch. anyDrawn tells
		/// DrawPathSegment whether the newest graphic belongs to this segment and should be
		/// replaced.
		/// </summary>
		public bool AddToTripPath(PathSegment newPathSegment, double pathWidth)
		{
			if (newPathSegment?.LinePoints?.Any() != true)
			{
				return false;
			}

			Queue<PathPoint> orderedPathSegment = new Queue<PathPoint>(newPathSegment.LinePoints.OrderBy(p => p.Timestamp));

			bool anyGaps = false;

			bool anyDrawn = true;

			// For existing segments, continue adding onto the end of the list
			if (_currentPathSegment?.Any() != true)
			{
				// The first point of a fresh path only seeds the segment; a one-point batch
				// returns false with nothing drawn.
				_currentPathSegment = new List<PathPoint> { orderedPathSegment.Dequeue() };
				if (!orderedPathSegment.Any()) return false;

				anyDrawn = false;
			}
			else if (_currentPathSegment.Count >= _maxPointsPerLine)
			{
				// A segment filled by an earlier call restarts from its last point, so the new
				// line joins the old one.
				_currentPathSegment = new List<PathPoint> { _currentPathSegment.Last() };

				anyDrawn = false;
			}

			PathPoint lastCurrentPoint = _currentPathSegment.Last();

			while (orderedPathSegment.Any())
			{
				bool currentPointHasGap = MappingUtilities.HasGap(lastCurrentPoint, orderedPathSegment.First());

				anyGaps = anyGaps || currentPointHasGap;

				// If there is no segment created yet (only the start of the trip)
				if (_currentSegmentIsDashed == null)
				{
					// The first comparison after a reset chooses the style, and nothing is drawn
					// yet.
					_currentSegmentIsDashed = currentPointHasGap;

					lastCurrentPoint = orderedPathSegment.Dequeue();
					_currentPathSegment.Add(lastCurrentPoint);
					anyDrawn = false;
				}
				// Current point is mid segment
				else if (currentPointHasGap != _currentSegmentIsDashed)
				{
					// When the style flips, the finished part is drawn and a new segment starts
					// from its last point plus the next point. The next point is only peeked, so
					// the following iteration sees the same gap value, takes the same-style branch
					// and dequeues it.
					DrawPathSegment(_currentPathSegment, pathWidth, _currentSegmentIsDashed.Value, anyDrawn);
					anyDrawn = false;

					_currentSegmentIsDashed = currentPointHasGap;

					PathPoint lastPoint = _currentPathSegment.Last();
					_currentPathSegment.Clear();

					// Add last point again to prime the new line
					_currentPathSegment.Add(lastPoint);
					_currentPathSegment.Add(orderedPathSegment.First());
				}
				// Same type => no difference so far
				else
				{
					lastCurrentPoint = orderedPathSegment.Dequeue();
					_currentPathSegment.Add(lastCurrentPoint);

					if (_currentPathSegment.Count >= _maxPointsPerLine)
					{
						DrawPathSegment(_currentPathSegment, pathWidth, _currentSegmentIsDashed.Value, anyDrawn);
						anyDrawn = false;

						// Clearing the style lets the next pair decide the new segment's style;
						// anyDrawn false makes its first draw a new graphic.
						_currentSegmentIsDashed = null;
						
						PathPoint lastPoint = _currentPathSegment.Last();
						
						_currentPathSegment = new List<PathPoint> { lastPoint };
					}
				}
			}
			
			// Last point didn't make a full line so draw a line to the end with what's remaining
			if (_currentPathSegment.AtLeast(2))
			{
				// Draws the open remainder. If it continues a segment drawn in an earlier call
				// (anyDrawn still true), it replaces that graphic. For example, 30 drawn points
				// plus 5 same-style points become one 35-point line.
				DrawPathSegment(_currentPathSegment, pathWidth, _currentSegmentIsDashed.Value, anyDrawn);
			}

			return anyGaps;
		}

		/// <summary>
		/// Uses a dotted or solid symbol. When replacing, it removes the overlay's last graphic and
		/// refills the same point collection; otherwise it starts a new WGS84 collection. Errors
		/// are logged.
		/// </summary>
		private void DrawPathSegment(IEnumerable<PathPoint> orderedPathPoints, double pathWidth, bool dashed, bool replaceLastSegment)
		{
			if (orderedPathPoints == null || !orderedPathPoints.Any()) return;

			try
			{
				SimpleLineSymbol lineSymbol = dashed
					? new SimpleLineSymbol(SimpleLineSymbolStyle.Dot, _dashedColor, pathWidth)
					: new SimpleLineSymbol(SimpleLineSymbolStyle.Solid, _pathColor, pathWidth);

				if (replaceLastSegment && _currentPointCollection != null)
				{
					_pathOverlay.Graphics.RemoveAt(_pathOverlay.Graphics.Count - 1);
					_currentPointCollection.Clear();
				}
				else
				{
					_currentPointCollection = new PointCollection(SpatialReferences.Wgs84);
				}

				foreach (PathPoint point in orderedPathPoints)
				{
					// X is longitude and Y is latitude.
					_currentPointCollection.Add((double)point.Longitude, (double)point.Latitude);
				}

				Polyline polyline = new Polyline(_currentPointCollection);
				_pathOverlay.Graphics.Add(new Graphic(polyline, lineSymbol));
			}
			catch (Exception ex)
			{
				ex.LogException("Error adding trip path in Esri Service");
			}
		}

		#endregion
	}
}
