/*
 * Shows one trip for editing inside the same container activity: its name, its location, a map and
 * a horizontal strip of catch photos built by VisionTripCatchPhotoViewHolder. It builds on
 * BaseTripDetailsFragment and hands that base class its back button and map view through property
 * overrides. The options, title, name, location and photo taps are bound to the fragment's own
 * view model. Both the back text view and the activity's back press end in that view model's
 * CloseCommand, unlike the list fragment, which closes the activity's view model.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels.AnglrVision;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.AnglrVision.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using LorveNex.Droid.Views.Subviews.Mapping;
using LorveNex.Droid.UI.Trips;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Xamarin.Forms.Platform.Android;


namespace LorveNex.Droid.UI.AnglrVision
{
    /// <summary>
    /// Shares the container activity's fragment container with the trip list and is added to the
    /// back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(AnglrVisionDetectedTripsContainerViewModel), Resource.Id.zaldevan_vision_detected_trips_container_activity_fragment_container, addToBackStack: true)]
    public class EditAnglrVisionTripFragment : BaseTripDetailsFragment<EditAnglrVisionTripViewModel>
    {
        private TextView _backButton;
        private TextView _titleTextView;
        private TextView _optionsTextView;
        private TextView _tripNameTextView;
        private TextView _tripLocationGlyphTextView;
        private TextView _tripLocationTextView;
        private AnglrMapView _mapView;
        private MvxRecyclerView _recyclerView;
        private AnglrRecyclerAdapter _recyclerAdapter;

        /// <summary>
        /// These return the fields assigned in OnCreateView, so they are null until that method has
        /// run.
        /// </summary>
        protected override TextView BackButtonTextView => _backButton;
        protected override AnglrMapView MapView => _mapView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.edit_anglr_vision_trip_view, null);
            _backButton = view.FindViewById<TextView>(Resource.Id.edit_zaldevan_vision_trip_back_textview);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.edit_zaldevan_vision_trip_title_textview);
            _optionsTextView = view.FindViewById<TextView>(Resource.Id.edit_zaldevan_vision_trip_options_textview);
            _tripNameTextView = view.FindViewById<TextView>(Resource.Id.edit_zaldevan_vision_trip_trip_name_textview);
            _tripLocationGlyphTextView = view.FindViewById<TextView>(Resource.Id.edit_zaldevan_vision_trip_location_glyph_textview);
            _tripLocationTextView = view.FindViewById<TextView>(Resource.Id.edit_zaldevan_vision_trip_location_name_textview);
            _mapView = view.FindViewById<AnglrMapView>(Resource.Id.edit_zaldevan_vision_trip_mapview);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.edit_zaldevan_vision_trip_photo_recyclerview);

            _recyclerAdapter = new AnglrRecyclerAdapter(MvxAndroidBindingContext, (v, c) => new VisionTripCatchPhotoViewHolder(v, c));
            _recyclerView.Adapter = _recyclerAdapter;
            // Horizontal and not reversed, so the photos run left to right in item order.
            _recyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, LinearLayoutManager.Horizontal, false));
            // Both text views draw their text with the FontAwesome typeface, so their text is
            // shown as icon glyphs.
            _tripLocationGlyphTextView.Typeface = FontAwesome;
            _optionsTextView.Typeface = FontAwesome;
            _backButton.Click += async (sender, e) => await GoBack();

            return view;
        }


        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();
            // The "Click" target binds the text view's click event, so each tap executes
            // OptionsCommand.
            BindingSet.Bind(_optionsTextView).For("Click").To(vm => vm.OptionsCommand);
            BindingSet.Bind(_titleTextView).To(vm => vm.Title);
            BindingSet.Bind(_tripNameTextView).To(vm => vm.TripName);
            BindingSet.Bind(_recyclerAdapter).For(v => v.ItemsSource).To(vm => vm.VisionCatches);
            // Each tapped photo item is passed to CatchPhotoSelectedCommand as its parameter.
            BindingSet.Bind(_recyclerAdapter).For(v => v.ItemClick).To(vm => vm.CatchPhotoSelectedCommand);
            BindingSet.Bind(_tripLocationTextView).To(vm => vm.LocationName);

            return true;
        }

        /// <summary>
        /// Called by the container activity when this fragment is first in its fragment list; the
        /// returned task is not awaited.
        /// </summary>
        public override void OnSoftBackPressed()
        {
            GoBack();
        }

        /// <summary>
        /// Uses this fragment's view model; a null ViewModel gives a null task.
        /// </summary>
        private Task GoBack() => ViewModel?.CloseCommand.ExecuteAsync();
    }
}
