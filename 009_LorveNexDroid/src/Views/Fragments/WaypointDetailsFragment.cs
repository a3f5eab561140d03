/*
 * Shows a waypoint's details in an MvvmCross bottom sheet. The abstract generic base binds a
 * shared set of abstract view properties to a BaseWaypointDetailsViewModel and styles them once
 * the view exists. The catch subclass supplies those views by inflating its own layout into fields
 * in OnCreateView, then adds length, weight and gear bindings. Those fields must be assigned
 * before SetupModelBindings runs, since every binding reads them through the abstract properties.
 * Rig and tackle gear are bound onto this fragment's own properties, whose setters rebuild a
 * header card in the gear container.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.ViewModels.FishMode;
using LorveNex.Droid.Views.Subviews;
using LorveNex.Droid.Views.Subviews.Controls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using System.Linq;
using System.Linq.Expressions;
using AndroidX.CardView.Widget;

namespace LorveNex.Droid.Views.Fragments
{
    /// <summary>
    /// Each subclass overrides the abstract getters to return views from its own layout, so the
    /// bindings and styling here work for any waypoint kind. Each getter must return a non-null
    /// view by the time SetupModelBindings or OnViewCreated touches it.
    /// </summary>
    [MvxDialogFragmentPresentation]
    public abstract class BaseWaypointDetailsFragment<T> : BottomSheetBase<T>
        where T : BaseWaypointDetailsViewModel
    {
        protected abstract TextView CloseTextView { get; }
        protected abstract TextView WaypointTypeTextView { get; }
        protected abstract TextView TripNameTextView { get; }
        protected abstract TextView DateTextView { get; }
        protected abstract TextView LatitudeTextView { get; }
        protected abstract TextView LongitudeTextView { get; }
        protected abstract Switch PinnedSwitchControl { get; }
        protected abstract EditText NotesEditText { get; }
        protected abstract ViewGroup TripContainerLayout { get; }
        protected abstract ViewGroup DeleteWaypointContainerLayout { get; }
        protected abstract TextView DeleteGlyphTextView { get; }
        protected abstract ViewGroup EditWaypointContainerLayout { get; }
        protected abstract TextView EditGlyphTextView { get; }
        protected abstract ViewGroup ShareWaypointContainerLayout { get; }
        protected abstract TextView ShareGlyphTextView { get; }
        protected abstract AddPhotoControl AddPhotoControl { get; }
        protected abstract LinearLayout OwnerOptionsContainerViewGroup { get; }

        /// <summary>
        /// Calls the base first so its bindings are set up, then adds the bindings shared by every
        /// waypoint details screen.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(CloseTextView)
                .For("Click")
                .To(vm => vm.CloseCommand);

            BindingSet.Bind(WaypointTypeTextView)
                .To(vm => vm.WaypointType);

            BindingSet.Bind(DateTextView)
                .To(vm => vm.DateString);

            BindingSet.Bind(LatitudeTextView)
                .To(vm => vm.LatString);

            BindingSet.Bind(LongitudeTextView)
                .To(vm => vm.LonString);

            // Two-way, so toggling the switch writes IsPinnedToMap back to the view model as well
            // as reflecting it.
            BindingSet.Bind(PinnedSwitchControl)
                .To(vm => vm.IsPinnedToMap)
                .TwoWay();

            BindingSet.Bind(TripNameTextView)
                .To(vm => vm.TripName);

            // The "Visibility" converter turns the boolean HasRelatedTrip into a view visibility,
            // so the trip row is shown only when a related trip exists.
            BindingSet.Bind(TripContainerLayout)
                .For(v => v.Visibility)
                .To(vm => vm.HasRelatedTrip)
                .WithConversion("Visibility", null);

            // The click is bound on the container, not the glyph, so a tap anywhere in the
            // container runs the command.
            BindingSet.Bind(DeleteWaypointContainerLayout)
                .For("Click")
                .To(vm => vm.DeleteWaypointCommand);

            BindingSet.Bind(EditWaypointContainerLayout)
                .For("Click")
                .To(vm => vm.EditWaypointCommand);

            BindingSet.Bind(ShareWaypointContainerLayout)
               .For("Click")
               .To(vm => vm.ShareWaypointCommand);

            // Two-way, so typed notes flow back into the view model's Notes.
            BindingSet.Bind(NotesEditText)
                .For(v => v.Text)
                .To(vm => vm.Notes)
                .TwoWay();

            // Two-way, so a photo chosen through the control updates the view model's ImageData,
            // and a new value from the view model updates the control.
            BindingSet.Bind(AddPhotoControl)
                .For(v => v.ImageData)
                .To(vm => vm.ImageData)
                .TwoWay();

            // The control raises these commands for editing and for opening the photo. The view
            // model decides what each one does.
            BindingSet.Bind(AddPhotoControl)
                .For(v => v.EditPhotoCommand)
                .To(vm => vm.ChangeWaypointPhotoCommand);

            BindingSet.Bind(AddPhotoControl)
                .For(v => v.ViewPhotoCommand)
                .To(vm => vm.OpenPhotoCommand);

            // The delete, edit and share options are visible only while UserOwnsWaypoint is true.
            BindingSet.Bind(OwnerOptionsContainerViewGroup)
                .For(v => v.Visibility)
                .To(vm => vm.UserOwnsWaypoint)
                .WithConversion("Visibility", null);

            return true;
        }

        /// <summary>
        /// Runs after OnCreateView has returned the inflated view, so the subclass fields behind
        /// the abstract properties are already set.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
			base.OnViewCreated(view, savedInstanceState);

			// SetRawInputType sets only the keyboard's input class, without a multi-line flag, so
			// the keyboard offers the Done action set above. The view's own line layout from the
			// XML is left unchanged.
			NotesEditText.ImeOptions = ImeAction.Done;
			NotesEditText.SetRawInputType(InputTypes.ClassText);
			// The glyph text views hold icon characters, so they need the FontAwesome typeface to
			// render as icons.
			DeleteGlyphTextView.Typeface = FontAwesome;
            EditGlyphTextView.Typeface = FontAwesome;
            ShareGlyphTextView.Typeface = FontAwesome;
            AddPhotoControl.ScaleType = ImageScalingType.ThreeToTwo;
        }
	}

	/// <summary>
	/// Details screen for a catch waypoint. It adds length, weight and the rig and tackle gear
	/// cards to the shared details.
	/// </summary>
	[MvxDialogFragmentPresentation]
    public class CatchWaypointDetailsFragment : BaseWaypointDetailsFragment<CatchDetailsViewModel>
    {
        /// <summary>
        /// These fields are filled from the inflated layout in OnCreateView and exposed through the
        /// overridden properties below.
        /// </summary>
        private RelativeLayout _tripContainer;
        private EditText _notesEditText;
        private TextView _closeTextView;
        private TextView _waypointTypeTextView;
        private TextView _dateTextView;
        private TextView _latitudeTextView;
        private TextView _longitudeTextView;
        private Switch _pinnedSwitch;
        private TextView _tripNameTextView;
        private LinearLayout _deleteWaypointContainer;
        private LinearLayout _editWaypointContainer;
        private LinearLayout _shareWaypointContainer;
        private TextView _deleteGlyphTextView;
        private TextView _editGlyphTextView;
        private TextView _shareGlyphTextView;
        private TextView _lengthTextView;
        private TextView _weightTextView;
        private AddPhotoControl _addPhotoControl;
        private LinearLayout _gearContainer;
        private LinearLayout _ownerOptionsContainer;
        /// <summary>
        /// Backing fields for the bound gear properties. Each holds the last value the binding
        /// pushed in.
        /// </summary>
        private PelraRio.Common.ViewModels.ListItems.UserGearRodComboCategoryItemViewModel _userRigItemViewModel;
        private PelraRio.Common.ViewModels.ListItems.UserGearTackleCategoryItemViewModel _userTackleItemViewModel;
        /// <summary>
        /// These ids are assigned to the inflated gear header views so a later update can find and
        /// remove the previous card. The two values differ, so the rig and tackle cards never
        /// remove each other.
        /// </summary>
        private const int _rigViewId = 10;
        private const int _tackleViewId = 11;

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

        /// <summary>
        /// The base result is discarded. The layout is inflated with BindingInflate so its views
        /// can take MvvmCross bindings, and that inflated root is what this method returns.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var ignore = this.BindingInflate(Resource.Layout.fragment_waypoint_details_catch, null);
            _notesEditText = ignore.FindViewById<EditText>(Resource.Id.waypointDetailsCatch_notes);
            _closeTextView = ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_close);
            _waypointTypeTextView = ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_waypointType);
            _dateTextView = ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_date);
            _latitudeTextView = ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_latitude);
            _longitudeTextView = ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_longitude);
            _pinnedSwitch = ignore.FindViewById<Switch>(Resource.Id.waypointDetailsCatch_pinned);
            _tripContainer = ignore.FindViewById<RelativeLayout>(Resource.Id.waypointDetailsCatch_tripContainer);
            _tripNameTextView = ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_tripName);
            _deleteWaypointContainer = ignore.FindViewById<LinearLayout>(Resource.Id.waypointDetailsCatch_deleteGlyphContainer);
            _editWaypointContainer = ignore.FindViewById<LinearLayout>(Resource.Id.waypointDetailsCatch_editGlyphContainer);
            _shareWaypointContainer = ignore.FindViewById<LinearLayout>(Resource.Id.waypointDetailsCatch_shareIconContainer);
            _deleteGlyphTextView = ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_deleteGlyph);
            _editGlyphTextView= ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_editGlyph);
            _shareGlyphTextView = ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_shareGlyph);
            _addPhotoControl = ignore.FindViewById<AddPhotoControl>(Resource.Id.waypointDetailsCatch_photo);
            _lengthTextView = ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_length);
            _weightTextView = ignore.FindViewById<TextView>(Resource.Id.waypointDetailsCatch_weight);
            _gearContainer = ignore.FindViewById<LinearLayout>(Resource.Id.waypointDetailsCatch_gearContainer);
            _ownerOptionsContainer = ignore.FindViewById<LinearLayout>(Resource.Id.waypointDetailsCatch_ownerOptionsContainer);

            // The resize button is hidden on this screen.
            var resizeImageView = ignore.FindViewById<ImageView>(Resource.Id.waypointDetailsCatch_imageResizeButton);
            resizeImageView.Visibility = ViewStates.Gone;

            return ignore;
        }

        /// <summary>
        /// Adds the catch-only bindings on top of the shared ones from the base class.
        /// </summary>
        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(_lengthTextView)
                .To(vm => vm.Length);

            BindingSet.Bind(_weightTextView)
                .To(vm => vm.Weight);

            // Binds to this fragment, not to a view. Each value the view model supplies runs the
            // UserRigItemViewModel setter, which rebuilds the rig card.
            BindingSet.Bind(this)
                .For(v => v.UserRigItemViewModel)
                .To(vm => vm.UserRigItemViewModel);

            BindingSet.Bind(this)
                .For(v => v.UserTackleItemViewModel)
                .To(vm => vm.UserTackleItemViewModel);

            return true;
        }

        /// <summary>
        /// Replaces the rig card in the gear container. Any view with id 10 is removed first; then
        /// a new card is built only for a non-null value. So null clears the card, and a second
        /// value replaces the first instead of stacking. Example: rig A gives one card with id 10;
        /// rig B then removes that card and appends B's card. AddView appends at the end, so a
        /// replaced rig card lands after an existing tackle card.
        /// </summary>
        private void UserRigWasSet(PelraRio.Common.ViewModels.ListItems.UserGearRodComboCategoryItemViewModel userRigItemViewModel)
        {
            var currentView = _gearContainer.FindViewById(_rigViewId);

            if (currentView != null)
            {
                _gearContainer.RemoveView(currentView);
            }

            if (userRigItemViewModel != null)
            {
                var headerView = LayoutInflater.Inflate(Resource.Layout.item_uiheader_gearselectlist, null);
                // The id must be set before the card is added, or the next call's FindViewById
                // would not find it to remove it.
                headerView.Id = _rigViewId;

                var cardView = headerView.FindViewById<CardView>(Resource.Id.gearSelectListUIHeaderItem_cardView);
                var headerTitleTextView = headerView.FindViewById<TextView>(Resource.Id.gearSelectListUIHeaderItem_uiHeaderTitleTextView);
                var contentContainer = headerView.FindViewById<LinearLayout>(Resource.Id.gearSelectListUIHeaderItem_contentContainer);

                //Remove Elevation
                cardView.Elevation = 0;
                // The card header shows the category name.
                headerTitleTextView.Text = userRigItemViewModel.CategoryName;

                // There will only ever be one combo item here
                var itemView = new UserGearRodComboItemView(Context);
                // Only the first item is shown. An empty Items throws here, because First has no
                // element to return.
                itemView.SetContent(userRigItemViewModel.Items.First());

                contentContainer.AddView(itemView);

                // The card is added to the gear container only after it is fully built.
                _gearContainer.AddView(headerView);
            }
        }

        /// <summary>
        /// Works like UserRigWasSet, but uses the tackle layout and its ids and tags the card with
        /// id 11. A null value only removes the existing tackle card.
        /// </summary>
        private void UserTackleItemWasSet(PelraRio.Common.ViewModels.ListItems.UserGearTackleCategoryItemViewModel userTackleItemViewModel)
        {
            var currentView = _gearContainer.FindViewById(_tackleViewId);

            if (currentView != null)
            {
                _gearContainer.RemoveView(currentView);
            }

            if (userTackleItemViewModel != null)
            {
                var headerView = LayoutInflater.Inflate(Resource.Layout.item_uiheader_gearselectlist_tackle, null);
                // Setting the id first lets the next call find and remove this card.
                headerView.Id = _tackleViewId;

                var cardView = headerView.FindViewById<CardView>(Resource.Id.gearSelectListUIHeaderTackleItem_cardView);
                var headerTitleTextView = headerView.FindViewById<TextView>(Resource.Id.gearSelectListUIHeaderTackleItem_uiHeaderTitleTextView);
                var contentContainer = headerView.FindViewById<LinearLayout>(Resource.Id.gearSelectListUIHeaderTackleItem_contentContainer);

                //Remove Elevation
                cardView.Elevation = 0;
                headerTitleTextView.Text = userTackleItemViewModel.CategoryName;

                // There will only ever be one tackle item here
                var itemView = new UserGearTackleItemView(Context);
                // Only the first tackle item is shown. An empty Items throws here.
                itemView.SetContent(userTackleItemViewModel.Items.First());

                contentContainer.AddView(itemView);

                _gearContainer.AddView(headerView);
            }
        }

        /// <summary>
        /// The setter stores the value and then rebuilds the rig card. Setting the same value again
        /// still removes the card and inflates a new one.
        /// </summary>
        public PelraRio.Common.ViewModels.ListItems.UserGearRodComboCategoryItemViewModel UserRigItemViewModel
        {
            get => _userRigItemViewModel;
            set
            {
                _userRigItemViewModel = value;
                UserRigWasSet(value);
            }
        }

        /// <summary>
        /// Same pattern as UserRigItemViewModel: storing a value rebuilds the tackle card, and null
        /// removes it.
        /// </summary>
        public PelraRio.Common.ViewModels.ListItems.UserGearTackleCategoryItemViewModel UserTackleItemViewModel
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
