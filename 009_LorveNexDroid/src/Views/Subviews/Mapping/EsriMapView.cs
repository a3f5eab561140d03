/*
 * An Android ArcGIS map view that shows a map and graphics overlays taken from an injected map
 * service, and turns taps, long presses and drags into view-model commands. Assigning MapService
 * unhooks events from the previous Esri service, hooks the new one, attaches its overlays and runs
 * one-time setup that wires gesture handlers and a time slider. Time animation and legend changes
 * come in as service events and drive the slider, the view's TimeExtent and the legend view. A tap
 * is tested against waypoint overlays and then Esri layers in a fixed order, and the first hit
 * wins. GenerateSnapshot sets a flag that makes SetCameraLocation do nothing while it reframes the
 * map and exports a square JPEG.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using JalvoTro.Shared;
using PelraRio;
using PelraRio.Common;
using PelraRio.Common.Models.CommandParameters;
using PelraRio.Common.Models.Mapping;
using PelraRio.Common.Models.Mapping.EsriLayerItems;
using PelraRio.Common.Models.Mapping.Tools;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Esri;
using PelraRio.Common.Services.Mapping;
using PelraRio.Common.ViewModels.FishMode;
using Esri.ArcGISRuntime;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Mapping.Popups;
using Esri.ArcGISRuntime.UI;
using Esri.ArcGISRuntime.UI.Controls;
using Esri.ArcGISRuntime.Toolkit.UI;
using Esri.ArcGISRuntime.Toolkit.UI.Controls;
using Java.Interop;
using MvvmCross.Commands;
using MvvmCross.Plugin.Location;
using Nito.AsyncEx;
using Plugin.CurrentActivity;

namespace LorveNex.Droid.Views.Subviews.Mapping
{
	/// <summary>
	/// Implements IMapView on top of the ArcGIS MapView, so the shared view model drives it only
	/// through the members in the IMapView region.
	/// </summary>
	public class EsriMapView : MapView, IMapView
	{
		/// <summary>
		/// Used as a map scale, not a zoom level: SetCameraLocation with resetZoom and
		/// ResetZoomAsync both apply it.
		/// </summary>
		private const double _defaultZoom = 9000;
		/// <summary>
		/// Milliseconds to wait after each snapshot viewpoint change before moving on.
		/// </summary>
		private const int _viewpointScalePadding = 500;
		/// <summary>
		/// True only while GenerateSnapshot runs, so that location updates cannot move the map away
		/// from the frame being captured.
		/// </summary>
		private bool _isTakingMapSnapShot = false;
		private TimeSlider _timeSlider;
		private LegendCollectionView _legendCollectionView;
		private (double lat, double lon)? _pendingCameraLocation = null;
		/// <summary>
		/// The MapService setter calls Initialize on every assignment, and this flag keeps the
		/// handlers from being attached more than once.
		/// </summary>
		private bool _initialized = false;

		private IEsriService _esriService;
		private IMapService _mapService;
		private EsriMapInit _mapInit;

		/// <summary>
		/// False when Map is null as well as when it has not finished loading.
		/// </summary>
		private bool MapIsLoaded => Map?.LoadStatus == Esri.ArcGISRuntime.LoadStatus.Loaded;

		public event MapRotated MapRotated;

		public EsriMapView(Context context)
			: base(context)
		{ }

		public EsriMapView(Context context, IAttributeSet attr)
			: base(context, attr)
		{ }

		/// <summary>
		/// The time-slider handler and StopAnimatingTime call this view without a null check, so it
		/// is expected to be set before time animation starts.
		/// </summary>
		public void SetLegendCollectionView(LegendCollectionView legendCollectionView)
		{
			_legendCollectionView = legendCollectionView;
		}

		private void Initialize()
		{
			if (_initialized) return;
            _initialized = true;

			// Replaces the whole options object, so PanEnabled or RotateEnabled values set before
			// the first MapService assignment are lost.
			InteractionOptions = new MapViewInteractionOptions
			                     {
				                     IsMagnifierEnabled = false
			                     };
			IsAttributionTextVisible = false;

			GeoViewTapped += MapViewTapped;
			GeoViewHolding += MapViewLongPressed;
			ViewpointChanged += MapViewpointChanged;

			_timeSlider = new TimeSlider(Context)
			              {
				              PlaybackLoopMode = LoopMode.Repeat
			              };
			// Each slider step is applied to the view's TimeExtent, which filters time-aware
			// layers, and the same extent is passed to the legend view.
			_timeSlider.CurrentExtentChanged += (s, e) =>
			                                    {
				                                    var extent = e.NewExtent;

				                                    // +1h on EndTime since the hosted feature layer this is applied to updates values at the 
				                                    // top of each hour. If StartTime and EndTime are equal, no values will show.
				                                    // By bumping the EndTime by 1h, StartTime will always equal the previous hour mark
				                                    if (extent.StartTime == extent.EndTime)
				                                    {
					                                    extent = new TimeExtent(extent.StartTime, extent.EndTime.AddHours(1));
				                                    }
				                                    TimeExtent = extent;
				                                    _legendCollectionView.UpdateTimeExtent(TimeExtent);
			                                    };
		}

        protected override void OnAttachedToWindow()
        {
	        base.OnAttachedToWindow();
            // Set again after attaching, matching the value Initialize sets.
            IsAttributionTextVisible = false;
        }

        public virtual void OnPause()
		{
			// OnPause detaches the overlays and OnResume takes them back from the current service,
			// if there is one.
			GraphicsOverlays = null;
		}

		public virtual void OnResume()
		{
			if (_esriService != null)
			{
				GraphicsOverlays = _esriService.GraphicsOverlays;
			}
		}

		public override bool DispatchTouchEvent(MotionEvent e)
		{
			// A Move counts as a manipulation only if it comes more than 250 ms after the touch
			// went down, so a quick tap with slight movement does not fire the command. The event
			// is always passed on to the base view.
			if (e.Action == MotionEventActions.Move && (e.EventTime - e.DownTime) > 250)
			{
				if (MapManipulatedCommand?.CanExecute() == true)
				{
					MapManipulatedCommand.Execute();
				}
			}

			return base.DispatchTouchEvent(e);
		}

		public async Task SetViewpointAsync(FishMapViewModel.SetViewpointAction setViewpointAction)
		{
				// After fitting the rectangle, the scale is multiplied by 1.8, which zooms out.
				// For example, a fitted scale of 10,000 becomes 18,000, leaving a margin around
				// the area.
				await SetViewpointAsync(new Viewpoint(setViewpointAction.Rect.ToEnvelope()), setViewpointAction.Duration);
				await SetViewpointScaleAsync(MapScale * 1.8f);
		}

		public async Task GenerateSnapshot(FishMapViewModel.GenerateTripSnapshot generateSnapshotRequest)
		{
			if (_esriService == null)
				return;
			
			try
			{
				// Disables user interaction and lets the service prepare its overlays. The finally
				// block undoes all three steps whether or not the export succeeds.
				_isTakingMapSnapShot = true;
				InteractionOptions.IsEnabled = false;
				_esriService.PrepareForSnapshot();

				// The trip rectangle is framed first and nudged 500 scale units out, then replaced
				// by the requested WGS84 bounds. Each step waits so that rendering can settle
				// before the export.
				var rect = await _esriService.GetRectForTrip();
				var envelope = rect.ToEnvelope();

				if (!envelope.IsEmpty)
				{
					await SetViewpointAsync(new Viewpoint(envelope), TimeSpan.Zero);
				}

				await SetViewpointScaleAsync(MapScale + 500);
				await Task.Delay(_viewpointScalePadding);

				EnvelopeBuilder builder =
					new EnvelopeBuilder(generateSnapshotRequest.MinLon, generateSnapshotRequest.MinLat,
					                    generateSnapshotRequest.MaxLon, generateSnapshotRequest.MaxLat,
					                    SpatialReferences.Wgs84);

				Viewpoint viewpoint = new Viewpoint(builder.ToGeometry());
				await SetViewpointAsync(viewpoint, TimeSpan.Zero);
				await Task.Delay(_viewpointScalePadding);

				var exportedImage = await ExportImageAsync();
				var img = await exportedImage.ToImageSourceAsync();

				// crop the image to a square, center vertically
				var size = Math.Min(img.Width, img.Height);
				// The crop keeps the full width and centers vertically. For example, a 1080×1920
				// export gives size 1080 and padding 420, keeping rows 420 to 1499.
				var padding = (img.Height - size) / 2;

				var croppedImg = Bitmap.CreateBitmap(img, 0, padding, size, size);

				// compress the image and send
				byte[] data;
				using (var stream = new MemoryStream())
				{
					// JPEG at quality 92. The cropped bitmap is recycled once its bytes have been
					// copied out of the stream.
					croppedImg.Compress(Bitmap.CompressFormat.Jpeg, 92, stream);
					data = stream.ToArray();
					croppedImg.Recycle();
				}

				generateSnapshotRequest.TripSnapshotJpegDataCallback(data);
			}
			catch (Exception e)
			{
				// Quarantine this exception with the image generation
				LoggingService.LogException(e, "Failed to generate snapshot");
				// On any failure the callback still fires, with null, so the caller always gets a
				// reply.
				generateSnapshotRequest.TripSnapshotJpegDataCallback(null);
			}
			finally
			{
				_esriService.SnapshotComplete();
				InteractionOptions.IsEnabled = true;
				_isTakingMapSnapShot = false;
			}
		}

		public virtual Task SetCameraLocation(double latitude, double longitude, bool resetZoom)
		{
			// While a snapshot is running, this returns a completed task without moving the map.
			if (_isTakingMapSnapShot)
				return Task.FromResult(true);

			// The catch only sees exceptions thrown before a task is returned. Faults inside the
			// returned task reach whoever awaits it.
			try
			{
				if (resetZoom)
				{
					// With resetZoom the map is centered at _defaultZoom scale. Otherwise it is
					// recentered at the current scale.
					return SetViewpointCenterAsync(latitude, longitude, _defaultZoom);
				}

				return SetViewpointCenterAsync(latitude, longitude);
			}
			catch (Exception e)
			{
				// Quarantine exceptions thrown by Esri
				LoggingService.LogException(e, "Error setting camera location in EsriMap");
				return Task.FromResult(true);
			}
		}

		private void MapViewLongPressed(object sender, GeoViewInputEventArgs e)
		{
			// The long-press screen location becomes coordinates for DropWaypointCommand, which
			// runs only if it can execute.
			MvxCoordinates latLng = e.Location.ToLatLng();

			if (DropWaypointCommand?.CanExecute(latLng) == true)
			{
				DropWaypointCommand.Execute(latLng);
			}
		}

		private async Task<bool> CheckTapForESRIItems(Layer layer, PointF position, Action<IDictionary<string, object>> onItemSelected)
		{
			// Identifies features under a screen point with a tolerance of 10 and at most one
			// result per sublayer, and passes the first popup's attributes to onItemSelected. True
			// means the tap was consumed.
			if (layer == null)
				return false;

			const uint maxResultsPerSublayer = 1;
			const double tolerance = 10;

			// This is the call that completes the query. It is a task, so can be awaited.
			IdentifyLayerResult result = await this.IdentifyLayerAsync(layer, position, tolerance, false, maxResultsPerSublayer);

			// A failed identify is logged and treated as a miss, so the tap checks go on.
			if (result.Error != null)
			{
				LoggingService.LogException(result.Error, "Error checking for tap on layer " + layer.Id  + " in CheckTapForESRIItems");
				return false;
			}

			// assume sublayers are not populated (sublayer results list is empty) if there are popups at the top layer
			if (result.Popups?.Count > 0)
			{
				onItemSelected(result.Popups[0].GeoElement.Attributes);
				return true;
			}

			// See if there are any popups in the sub-layers
			if (result.SublayerResults?.Count > 0)
			{
				foreach (var sublayer in result.SublayerResults)
				{
					if (sublayer.Popups?.Count > 0)
					{
						// Treat the first one we encounter as the default action
						onItemSelected(sublayer.Popups[0].GeoElement.Attributes);
						return true;
					}
				}
				// Non-empty sublayer results claim the tap even when none of them had a popup,
				// which stops any later layer checks.
				return true;
			}

			// If we got here, the layer was NOT visible at the point where we've tapped.
			return false;
		}

		/// <summary>
		/// Same framing as SetViewpointAsync(SetViewpointAction): fit the trip, then zoom out by a
		/// factor of 1.8. Errors are logged instead of thrown.
		/// </summary>
		public async Task SetEnvelopeToTrip()
		{
			if (_esriService == null)
				return;

			try
			{
				var rect = await _esriService.GetRectForTrip();
				var envelope = rect.ToEnvelope();

				// A null or empty trip envelope leaves the center unchanged, but the 1.8 zoom-out
				// still applies.
				if (envelope?.IsEmpty == false)
				{
					await SetViewpointAsync(new Viewpoint(envelope), TimeSpan.Zero);
				}

				await SetViewpointScaleAsync(MapScale * 1.8f);
			}
			catch (Exception e)
			{
				LoggingService.LogException(e, "Exception thrown trying to set map envelope to trip extent");
			}
		}

		/// <summary>
		/// Identifies at most one graphic in the overlay. Only graphics that carry both WaypointId
		/// and WaypointType attributes and a MapPoint geometry count as a hit.
		/// </summary>
		private async Task<bool> CheckTapForZaldevanItems(GraphicsOverlay overlay, PointF position)
		{
			try
			{
				const uint maxResultsPerSublayer = 1;
				const double tolerance = 10;

				// This is the call that completes the query. It is a task, so can be awaited.
				IdentifyGraphicsOverlayResult results = await this.IdentifyGraphicsOverlayAsync(overlay, position, tolerance, false, maxResultsPerSublayer);

				if (results.Graphics.Count > 0)
				{
					var graphic = results.Graphics.First();
					var attributes = graphic.Attributes;

					// we need to associate the touched graphic with some type of data in order to reselect on
					// a pin in the list
					if (attributes != null && attributes.Keys.Contains("WaypointId") && attributes.Keys.Contains("WaypointType"))
					{
						// Throws if WaypointId is not a boxed int. The catch below turns that into
						// a miss.
						var waypointId = (int) attributes["WaypointId"];
						var waypointTypeString = attributes["WaypointType"] as string;

						// An unparsable type string leaves waypointType at the enum's default
						// value instead of failing.
						Enum.TryParse(waypointTypeString, out WaypointType waypointType);
						var geometry = graphic.Geometry as MapPoint;

						if (geometry == null)
							return false;

						var latLngPosition = geometry.ToLatLng();

						var commandParameter = new WaypointDetailsCommandParameter(waypointId, waypointType, new MvxGeoLocation{Coordinates = latLngPosition});

						if (WaypointDetailsCommand?.CanExecute(commandParameter) == true)
						{
							WaypointDetailsCommand.Execute(commandParameter);
						}

						// The tap is consumed even when WaypointDetailsCommand cannot execute.
						return true;
					}
				}

				// If we got here, the layer was NOT visible at the point where we've tapped.
				return false;
			}
			catch (Exception e)
			{
				LoggingService.LogException(e, "Error identifying graphics for overlay (on map tap) in EsriMap");
				return false;
			}
		}

		/// <summary>
		/// Checks run in order: pinned, historical, trip and pack waypoint overlays, then the
		/// streamflow and tide layers. The first check that returns true ends the handler.
		/// </summary>
		private async void MapViewTapped(object sender, GeoViewInputEventArgs e)
		{
			if (_esriService == null)
				return;

			bool pinnedWaypointTouched = await CheckTapForZaldevanItems(_esriService.PinnedWaypointsOverlay, e.Position);

			if (pinnedWaypointTouched)
				return;

			bool historicWaypointTouched = await CheckTapForZaldevanItems(_esriService.HistoricalWaypointsOverlay, e.Position);
			
			if (historicWaypointTouched)
				return;
			
			bool tripWaypointTouched = await CheckTapForZaldevanItems(_esriService.TripWaypointsOverlay, e.Position);

			if (tripWaypointTouched)
				return;

			bool packWaypointTouched = await CheckTapForZaldevanItems(_esriService.PackWaypointsOverlay, e.Position);

			if (packWaypointTouched)
				return;

			bool sevenDayStreamflowTouched =
				await CheckTapForESRIItems(_esriService.SevenDayStreamflowLayer, e.Position, async attributes => await SevenDayStreamflowItemSelectedCommand.ExecuteAsync(new SevenDayStreamflowLayerItem(attributes)));

			if (sevenDayStreamflowTouched)
				return;

			bool eastCoastTideItemTouched =
				await CheckTapForESRIItems(_esriService.EastCoastTideStations, e.Position, attributes => EastCoastTideItemSelectedCommand.Execute(new EastCoastTideStationLayerItem(attributes)));
		}

		/// <summary>
		/// Returns false without rotating when the map is not loaded or the call throws
		/// synchronously.
		/// </summary>
		public Task<bool> ResetRotation()
		{
			try
			{
				if (MapIsLoaded)
				{
					return SetViewpointRotationAsync(0);
				}

				return Task.FromResult(false);
			}
			catch (Exception e)
			{
				// Quarantine exceptions thrown by Esri
				LoggingService.LogException(e, "Error resetting rotation in EsriMap");
				return Task.FromResult(false);
			}
		}

		private void MapViewpointChanged(object sender, EventArgs e)
		{
			// Raised on every viewpoint change, pans and zooms included, with the rotation
			// negated. For example, a MapRotation of 30 is sent as -30.
			MapRotated?.Invoke(-MapRotation);
		}

		private void MapLoaded(object sender, EventArgs e)
		{
			if (_pendingCameraLocation.HasValue)
			{
				// Centers at the current scale, without awaiting the result.
				SetViewpointCenterAsync(_pendingCameraLocation.Value.lat, _pendingCameraLocation.Value.lon).Ignore();
			}
		}

		private async void StartAnimatingTime(object sender, ITimeAware layerToAnimate)
		{
			// The slider reads the layer's time range and step before playback starts, so
			// IsPlaying is set only after this completes.
			await _timeSlider.InitializeTimePropertiesAsync(layerToAnimate);
			_timeSlider.IsPlaying = true;
		}

		private void StopAnimatingTime(object sender, EventArgs e)
		{
			_timeSlider.IsPlaying = false;
			// A MinValue to MaxValue extent removes the time filtering that the slider applied.
			TimeExtent = new TimeExtent(DateTimeOffset.MinValue, DateTimeOffset.MaxValue);
			_legendCollectionView.ClearTimeExtent();
		}

		/// <summary>
		/// Mirrors the service's legend collection into the legend view: new items are added and
		/// removed ones are dropped by LayerId. The view is shown only while the service has at
		/// least one legend.
		/// </summary>
		private void LegendsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (_legendCollectionView == null)
				return;

			if (e.NewItems != null)
			{
				foreach (var newLegend in e.NewItems)
				{
					_legendCollectionView.AddLegend(newLegend as LegendForLayer);
				}
			}

			if (e.OldItems != null)
			{
				foreach (var removedLegend in e.OldItems)
				{
					_legendCollectionView.RemoveLegend((removedLegend as LegendForLayer).LayerId);
				}
			}

			// Visibility is changed through RunOnUiThread on the current activity.
			CrossCurrentActivity.Current.Activity.RunOnUiThread(() => _legendCollectionView.Visibility = _esriService.Legends.Any() ? ViewStates.Visible : ViewStates.Gone);
		}

		/// <summary>
		/// Runs before the service reference is replaced, so the old service stops calling into
		/// this view.
		/// </summary>
		private void EsriServiceWillBeSet()
		{
			if (_esriService != null)
			{
				_esriService.StartAnimatingTime -= StartAnimatingTime;
				_esriService.StopAnimatingTime -= StopAnimatingTime;
				_esriService.Legends.CollectionChanged -= LegendsCollectionChanged;
			}
		}

		/// <summary>
		/// Syncs legend visibility right away, then subscribes to the new service's time and legend
		/// events.
		/// </summary>
		private void EsriServiceWasSet()
		{
			if (_esriService != null)
			{
				if (_legendCollectionView != null)
				{
					CrossCurrentActivity.Current.Activity.RunOnUiThread(() => _legendCollectionView.Visibility = _esriService.Legends.Any() ? ViewStates.Visible : ViewStates.Gone);
				}
				_esriService.StartAnimatingTime += StartAnimatingTime;
				_esriService.StopAnimatingTime += StopAnimatingTime;
				_esriService.Legends.CollectionChanged += LegendsCollectionChanged;
			}
		}

		#region IMapView

        /// <summary>
        /// Dereferences _esriService, so MapService must have been set with a service first. Map
        /// stays null if no EsriMapInit was assigned.
        /// </summary>
        public void ClaimMapResources()
        {
	        GraphicsOverlays = _esriService.GraphicsOverlays;
	        Map = _mapInit?.Map;
        }

        public void ReleaseMapResources()
        {
	        GraphicsOverlays = null;
	        Map = null;
        }

		/// <summary>
		/// Keeps the current center and applies only the default scale.
		/// </summary>
		public Task ResetZoomAsync()
		{
			return SetViewpointScaleAsync(_defaultZoom);
		}

		public IMapService MapService
		{
			get => _mapService;
			set
			{
				// Unsubscribing from the old service, swapping the reference and then subscribing
				// must happen in this order, or handlers would stay attached to the old service.
				EsriServiceWillBeSet();

				_mapService = value;
				_esriService = _mapService?.EsriService;
				// Cleared first so that a null service, or a MapService without one, leaves no
				// stale overlays on screen.
				GraphicsOverlays = null;

				EsriServiceWasSet();

				if (_esriService != null)
				{
					GraphicsOverlays = _esriService.GraphicsOverlays;
				}

				// Setup runs on the first assignment even when the value is null.
				Initialize();
			}
		}

		public MapInit MapInit
		{
			get => _mapInit;
			set
			{
				// Values that are not EsriMapInit are ignored, and the previous map init and map
				// stay in place.
				if (value is EsriMapInit esrimap)
				{
					_mapInit = esrimap;
					Map = esrimap.Map;
				}
			}
		}

		public IMvxCommand<WaypointDetailsCommandParameter> WaypointDetailsCommand { get; set; }
		public IMvxCommand MapManipulatedCommand { get; set; }
		public IMvxAsyncCommand<USGSGageLayerItem> USGSGageSelectedCommand { get; set; }
		public IMvxAsyncCommand<SevenDayStreamflowLayerItem> SevenDayStreamflowItemSelectedCommand { get; set; }
		public IMvxCommand<EastCoastTideStationLayerItem> EastCoastTideItemSelectedCommand { get; set; }
		public IMvxCommand<MvxCoordinates> DropWaypointCommand { get; set; }

		/// <summary>
		/// Reads and writes the live InteractionOptions object, which Initialize replaces once.
		/// </summary>
		public bool PanEnabled
		{
			get => InteractionOptions.IsPanEnabled;
			set => InteractionOptions.IsPanEnabled = value;
		}

		public bool RotateEnabled
		{
			get => InteractionOptions.IsRotateEnabled;
			set => InteractionOptions.IsRotateEnabled = value;
		}

		#endregion
	}
}
