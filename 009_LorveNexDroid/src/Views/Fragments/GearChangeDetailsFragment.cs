/*
 * Dialog that shows the details of a gear-change waypoint. It inflates its layout and exposes the
 * views through the properties it overrides from BaseWaypointDetailsFragment. Its own work is the
 * gear section: two bindings feed a rig view model and a tackle view model into properties whose
 * setters rebuild one card each inside the gear container. Each card root gets a fixed id, 10 for
 * the rig and 11 for the tackle. A newer value therefore replaces the earlier card instead of
 * adding a second one, and setting null removes the card.
 */
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using PelraRio.Common.ViewModels.FishMode;
using PelraRio.Common.ViewModels.ListItems;
using LorveNex.Droid.Views.Subviews;
using LorveNex.Droid.Views.Subviews.Controls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System.Linq;

namespace LorveNex.Droid.Views.Fragments
{
	[MvxDialogFragmentPresentation]
    public class GearChangeDetailsFragment : BaseWaypointDetailsFragment<GearChangeDetailsViewModel>
    {
		private TextView _closeTextView;
		private TextView _waypointTypeTextView;
		private TextView _tripNameTextView;
		private TextView _dateTextView;
		private TextView _latitudeTextView;
		private TextView _longitudeTextView;
		private Switch _pinnedSwitch;
		private EditText _notesEditText;
		private RelativeLayout _tripContainer;
		private LinearLayout _deleteWaypointContainer;
		private TextView _deleteGlyphTextView;
		private LinearLayout _editWaypointContainer;
		private TextView _editGlyphTextView;
		private LinearLayout _shareWaypointContainer;
		private TextView _shareGlyphTextView;
		private LinearLayout _gearContainer;
		private AddPhotoControl _addPhotoControl;
        private LinearLayout _ownerOptionsContainer;
        /// <summary>
        /// These hold the view models last received through binding; the gear cards on screen are
        /// rebuilt from them in the setters.
        /// </summary>
        private UserGearRodComboCategoryItemViewModel _userRigItemViewModel;
        private UserGearTackleCategoryItemViewModel _userTackleItemViewModel;

        /// <summary>
        /// Assigned to the inflated card roots so FindViewById can find and remove the earlier
        /// card; the two distinct values keep the rig card and the tackle card apart.
        /// </summary>
        private const int _rigViewId = 10;
        private const int _tackleViewId = 11;

        /// <summary>
        /// Each override returns the field filled in OnCreateView, so it yields null until the view
        /// has been created.
        /// </summary>
        protected override TextView CloseTextView => _closeTextView;
		protected override TextView WaypointTypeTextView => _waypointTypeTextView;
		protected override TextView TripNameTextView => _tripNameTextView;
		protected override TextView DateTextView => _dateTextView;
		protected override TextView LatitudeTextView => _latitudeTextView;
		protected override TextView LongitudeTextView => _longitudeTextView;
		protected override Switch PinnedSwitchControl => _pinnedSwitch;
		protected override EditText NotesEditText => _notesEditText;
		protected override ViewGroup TripContainerLayout => _tripContainer;
		protected override ViewGroup DeleteWaypointContainerLayout => _deleteWaypointContainer;
		protected override TextView DeleteGlyphTextView => _deleteGlyphTextView;
		protected override ViewGroup EditWaypointContainerLayout => _editWaypointContainer;
		protected override TextView EditGlyphTextView => _editGlyphTextView;
		protected override ViewGroup ShareWaypointContainerLayout => _shareWaypointContainer;
		protected override TextView ShareGlyphTextView => _shareGlyphTextView;
		protected override AddPhotoControl AddPhotoControl => _addPhotoControl;
        protected override LinearLayout OwnerOptionsContainerViewGroup => _ownerOptionsContainer;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);
			var view = this.BindingInflate(Resource.Layout.fragment_gear_waypoint_details, null);

			// For this fragment, the close control is the toolbar's back label.
			_closeTextView = view.FindViewById<TextView>(Resource.Id.toolbar_back_textview);
			_waypointTypeTextView = view.FindViewById<TextView>(Resource.Id.gear_waypoint_details_waypoint_type_textview);
			_tripNameTextView = view.FindViewById<TextView>(Resource.Id.gear_waypoint_details_trip_name_textview);
			_dateTextView = view.FindViewById<TextView>(Resource.Id.gear_waypoint_details_date_textview);
			_latitudeTextView = view.FindViewById<TextView>(Resource.Id.gear_waypoint_details_latitude_value);
			_longitudeTextView = view.FindViewById<TextView>(Resource.Id.gear_waypoint_details_longitude_value);
			_pinnedSwitch = view.FindViewById<Switch>(Resource.Id.gear_waypoint_details_pinned_switch);
			_notesEditText = view.FindViewById<EditText>(Resource.Id.gear_waypoint_details_notes_edittext);
			_tripContainer = view.FindViewById<RelativeLayout>(Resource.Id.gear_waypoint_details_trip_container);
			_deleteWaypointContainer = view.FindViewById<LinearLayout>(Resource.Id.gear_waypoint_details_delete_waypoint_container);
			_deleteGlyphTextView = view.FindViewById<TextView>(Resource.Id.gear_waypoint_details_delete_glyph_textview);
			_editWaypointContainer = view.FindViewById<LinearLayout>(Resource.Id.gear_waypoint_details_edit_waypoint_container);
			_editGlyphTextView = view.FindViewById<TextView>(Resource.Id.gear_waypoint_details_edit_glyph_textview);
			_shareWaypointContainer = view.FindViewById<LinearLayout>(Resource.Id.gear_waypoint_details_share_waypoint_container);
			_shareGlyphTextView = view.FindViewById<TextView>(Resource.Id.gear_waypoint_details_share_glyph_textview);
			// The gear container is not exposed to the base class; only the rig and tackle methods
			// below add views to it.
			_gearContainer = view.FindViewById<LinearLayout>(Resource.Id.gear_waypoint_details_gear_container);
			_addPhotoControl = view.FindViewById<AddPhotoControl>(Resource.Id.gear_waypoint_details_add_photo);
            _ownerOptionsContainer = view.FindViewById<LinearLayout>(Resource.Id.gear_waypoint_details_owner_options_container);


            return view;
		}

		protected override bool SetupModelBindings()
		{
			// Base bindings are set up first, then this class adds its two gear bindings, and the
			// method always returns true.
			base.SetupModelBindings();

			// Binding to the fragment's own properties makes each view-model change run a setter,
			// and the setter rebuilds the matching card.
			this.BindingSet.Bind(this).For(v => v.UserRigItemViewModel).To(vm => vm.UserRigItemViewModel);
            this.BindingSet.Bind(this).For(v => v.UserTackleItemViewModel).To(vm => vm.UserTackleItemViewModel);

			return true;
		}

        /// <summary>
        /// Removes any card with id 10, then, if the view model is non-null, inflates a new card.
        /// The new card shows the category name and the first rig item. Example: setting A adds A's
        /// card; setting B removes it and adds B's card; setting null removes B's card and adds
        /// nothing.
        /// </summary>
        private void UserRigWasSet(UserGearRodComboCategoryItemViewModel userRigItemViewModel)
        {
            var existingView = _gearContainer.FindViewById(_rigViewId);
            if (existingView != null)
                _gearContainer.RemoveView(existingView);

            if (userRigItemViewModel != null)
            {
                var cardView = this.LayoutInflater.Inflate(Resource.Layout.list_item_user_gear_rod_rig_category, null)!;
                // Tagging the root with the rig id is what lets the next call find and remove this
                // card.
                cardView.Id = _rigViewId;
                var card = cardView.FindViewById<CardView>(Resource.Id.user_gear_rod_rig_category_item_card);
                var categoryLabel = cardView.FindViewById<TextView>(Resource.Id.user_gear_rod_rig_category_item_category_name_textview);
                var gearContainer = cardView.FindViewById<LinearLayout>(Resource.Id.user_gear_rod_rig_category_item_gear_container);
                // Elevation 0 removes the card's shadow so it sits flat inside the sheet.
                card.Elevation = 0;
                categoryLabel.Text = userRigItemViewModel.CategoryName;

                // Items must contain at least one entry, because First() throws on an empty
                // sequence; any further items are not shown.
                var rigItemView = new UserGearRodComboItemView(this.Context);
                rigItemView.SetContent(userRigItemViewModel.Items.First());

                gearContainer.AddView(rigItemView);
                // The card is appended to the end of the container. Example: if the tackle is set
                // first and the rig afterwards, the rig card appears below the tackle card.
                _gearContainer.AddView(cardView);
            }
        }

        /// <summary>
        /// Mirrors UserRigWasSet for tackle, using id 11 and the tackle category layout, with the
        /// same remove-then-rebuild steps and the same rule that at least one item is required.
        /// </summary>
        private void UserTackleItemWasSet(UserGearTackleCategoryItemViewModel userTackleItemViewModel)
        {
            var existingView = _gearContainer.FindViewById(_tackleViewId);
            if (existingView != null)
                _gearContainer.RemoveView(existingView);

            if (userTackleItemViewModel != null)
            {
                var cardView = this.LayoutInflater.Inflate(Resource.Layout.list_item_user_gear_tackle_category, null)!;
                cardView.Id = _tackleViewId;
                var card = cardView.FindViewById<CardView>(Resource.Id.user_gear_tackle_category_item_card);
                var categoryLabel = cardView.FindViewById<TextView>(Resource.Id.user_gear_tackle_category_item_category_name_textview);
                var gearContainer = cardView.FindViewById<LinearLayout>(Resource.Id.user_gear_tackle_category_item_gear_container);
                card.Elevation = 0;
                categoryLabel.Text = userTackleItemViewModel.CategoryName;

                var rigItemView = new UserGearTackleItemView(this.Context);
                rigItemView.SetContent(userTackleItemViewModel.Items.First());

                gearContainer.AddView(rigItemView);
                _gearContainer.AddView(cardView);
            }
        }

        /// <summary>
        /// Every assignment rebuilds the card, even when the same view model is set again.
        /// </summary>
        public UserGearRodComboCategoryItemViewModel UserRigItemViewModel
        {
            get => _userRigItemViewModel;
            set
            {
                _userRigItemViewModel = value;
                UserRigWasSet(value);
            }
        }

        /// <summary>
        /// Like UserRigItemViewModel, every assignment stores the value and rebuilds the tackle
        /// card, and null removes it.
        /// </summary>
        public UserGearTackleCategoryItemViewModel UserTackleItemViewModel
        {
            get => _userTackleItemViewModel;
            set
            {
                _userTackleItemViewModel = value;
                UserTackleItemWasSet(value);
            }
        }
    }
}
