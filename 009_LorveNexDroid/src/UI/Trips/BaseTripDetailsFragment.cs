/*
 * Abstract fragment base for trip-detail screens whose subclasses supply a back-button label and a
 * map view. Once the view exists it enables map panning and rotation and waits for the view
 * model's map-loaded event, then fits the map to the trip. Bindings feed the map its init, service
 * and SDK settings, and route trip-name requests to a user input prompt. Each lifecycle callback
 * is forwarded to the map, which releases its resources on pause and destroy and claims them on
 * resume.
 */
using Android.OS;
using Android.Views;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.Trips;
using LorveNex.Droid.Views;
using LorveNex.Droid.Views.Fragments;
using LorveNex.Droid.Views.Subviews.Mapping;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using System;

namespace LorveNex.Droid.UI.Trips
{
	public abstract class BaseTripDetailsFragment<T> : FragmentBase<T> where T : BaseTripDetailsViewModel
	{
		#region Layout

		/// <summary>
		/// Set in OnViewCreated without a null check, so subclasses must have it ready by then.
		/// </summary>
		protected abstract Android.Widget.TextView BackButtonTextView { get; }

		/// <summary>
		/// Dereferenced directly in OnViewCreated and SetupModelBindings, but every lifecycle
		/// override uses ?. and skips a null map.
		/// </summary>
		protected abstract AnglrMapView MapView { get; }

		#endregion

		#region Parameters

		MvxInteractionHelper _mapLoadedInteraction;
		MvxInteractionHelper<TextInputAction> _requestNewTripNameInteraction;

		// The MapLoadedInteraction must be called after the View has been created
		// so that the map pin can get its parent
		public IMvxInteraction MapLoadedInteraction
		{
			get => _mapLoadedInteraction?.Interaction;
			// The binding assigns this, and the view model's interaction is wrapped so each
			// request it raises calls MapLoaded.
			set => _mapLoadedInteraction = new MvxInteractionHelper(value, MapLoaded);
		}

		public IMvxInteraction<TextInputAction> RequestNewTripNameInteraction
		{
			get => _requestNewTripNameInteraction?.Interaction;
			// Wraps the bound interaction so each request, with its TextInputAction, goes to
			// OnTripNameChangeRequested.
			set => _requestNewTripNameInteraction = new MvxInteractionHelper<TextInputAction>(value, OnTripNameChangeRequested);
		}

		#endregion

		public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // This must occur here because the binding context doesn't exist until sometime in OnCreate
            BackButtonTextView.Typeface = FontAwesome;

			// Allow the user to pan and rotate the map
			MapView.PanEnabled = true;
			MapView.RotateEnabled = true;

			// Tell the ViewModel to assist with setting the map envelope to the trip
			ViewModel.MapLoadedEvent.WaitAsync().ContinueWith(_ => MapLoaded());
		}

		protected override bool SetupModelBindings()
		{
			base.SetupModelBindings();

			BindingSet.Bind(MapView).For(v => v.MapInit).To(vm => vm.MapInit);
			BindingSet.Bind(MapView).For(v => v.MapService).To(vm => vm.MapService);
			BindingSet.Bind(MapView).For(v => v.EnabledSdk).To(vm => vm.EnabledSdk);

			BindingSet.Bind(this).For(v => v.RequestNewTripNameInteraction).To(vm => vm.RequestNewTripNameInteraction);

			return true;
		}

		#region Interaction Handlers

		protected void OnTripNameChangeRequested(TextInputAction inputAction)
		{
			InteractionHelper.GetInputFromUser(Activity, Activity, inputAction);
		}

		void MapLoaded()
		{
			// Ignore() discards the returned task, so the envelope is fitted without the handler
			// waiting on it.
			MapView.SetEnvelopeToTrip().Ignore();
		}

		#endregion

		#region Memory Management

		protected void ReleaseMapResources()
		{
			MapView?.ReleaseMapResources();
		}

		protected void ClaimMapResources()
		{
			MapView?.ClaimMapResources();
		}

		#endregion

		#region Lifecycle
		public override void OnStart()
		{
			base.OnStart();
			MapView?.OnStart();
		}

		public override void OnPause()
		{
			// Resources are released before the map itself is paused; OnDestroy keeps the same
			// order.
			ReleaseMapResources();
			MapView?.OnPause();
			base.OnPause();
		}

		public override void OnResume()
		{
			// The mirror of OnPause: claim first, then resume the map.
			ClaimMapResources();
			MapView?.OnResume();
			base.OnResume();
		}

		public override void OnDestroy()
		{
			ReleaseMapResources();
			MapView?.OnDestroy();
			base.OnDestroy();
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			base.OnSaveInstanceState(outState);

			// The map's state goes into a nested bundle under "MapBundleKey", reusing one if
			// already present.
			Bundle mapViewBundle = outState.GetBundle("MapBundleKey");
			if (mapViewBundle == null)
			{
				mapViewBundle = new Bundle();
				outState.PutBundle("MapBundleKey", mapViewBundle);
			}

			MapView?.OnSaveInstanceState(mapViewBundle);
		}

		public override void OnLowMemory()
		{
			base.OnLowMemory();
			MapView?.OnLowMemory();
		}
		#endregion
	}
}
