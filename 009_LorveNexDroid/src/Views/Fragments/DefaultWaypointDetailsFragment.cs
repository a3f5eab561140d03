/*
 * Inflates the default waypoint details layout in a dialog fragment and hands each widget to
 * BaseWaypointDetailsFragment through overridden accessor properties. OnCreateView first calls the
 * base implementation. It then inflates fragment_default_waypoint_details with binding support,
 * looks up every widget by resource id into a private field, and hides the trip-clear image. The
 * accessors only return those fields, so they read null until OnCreateView has run, and any
 * base-class code that uses them has to run after inflation.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.FishMode;
using LorveNex.Droid.Views.Subviews.Controls;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments
{
    /// <summary>
    /// MvvmCross's dialog fragment presenter shows this fragment as a dialog, not as a page hosted
    /// in an activity container.
    /// </summary>
    [MvxDialogFragmentPresentation]
    public class DefaultWaypointDetailsFragment : BaseWaypointDetailsFragment<DefaultWaypointDetailsViewModel>
    {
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

        private AddPhotoControl _addPhotoControl;
        private LinearLayout _ownerOptionsContainer;

        /// <summary>
        /// Each override returns one field to the base class. Every field is assigned only in
        /// OnCreateView, so these return null before it runs.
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

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base return value is discarded. The call runs only for its side effects, before
            // this class inflates and returns its own view.
            base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate applies the layout's MvvmCross binding attributes. The null parent
            // means the view is not attached to the container argument.
            var view = this.BindingInflate(Resource.Layout.fragment_default_waypoint_details, null);

            // FindViewById returns null for an id that exists in resources but not in this layout.
            // Moving an id to another layout therefore compiles but leaves the matching field
            // null.
            _notesEditText = view.FindViewById<EditText>(Resource.Id.wpt_notes_edittext);
            _closeTextView = view.FindViewById<TextView>(Resource.Id.wpt_done_textview);
            _waypointTypeTextView = view.FindViewById<TextView>(Resource.Id.wpt_type_textview);
            _dateTextView = view.FindViewById<TextView>(Resource.Id.wpt_date_textview);
            _latitudeTextView = view.FindViewById<TextView>(Resource.Id.wpt_coord_lat_textview);
            _longitudeTextView = view.FindViewById<TextView>(Resource.Id.wpt_coord_lon_textview);
            _pinnedSwitch = view.FindViewById<Switch>(Resource.Id.wpt_pinned_switch);
            _tripContainer = view.FindViewById<RelativeLayout>(Resource.Id.wpt_trip_container);
            _tripNameTextView = view.FindViewById<TextView>(Resource.Id.wpt_trip_summary_name_textview);
            // This typed lookup only succeeds if the layout declares an AddPhotoControl element at
            // wpt_photo_container.
            _addPhotoControl = view.FindViewById<AddPhotoControl>(Resource.Id.wpt_photo_container);
            _deleteWaypointContainer = view.FindViewById<LinearLayout>(Resource.Id.wpt_delete_container);
            _editWaypointContainer = view.FindViewById<LinearLayout>(Resource.Id.wpt_edit_container);
            _shareWaypointContainer = view.FindViewById<LinearLayout>(Resource.Id.wpt_share_container);
            _deleteGlyphTextView = view.FindViewById<TextView>(Resource.Id.wpt_delete_glyph_textview);
            _editGlyphTextView = view.FindViewById<TextView>(Resource.Id.wpt_edit_glyph_textview);
            _shareGlyphTextView = view.FindViewById<TextView>(Resource.Id.wpt_share_glyph_textview);
            _ownerOptionsContainer = view.FindViewById<LinearLayout>(Resource.Id.wpt_owner_options_viewgroup);

            // The clear-trip image is looked up only so it can be hidden. It is neither stored nor
            // exposed to the base class, so this fragment offers no control for clearing the trip.
            var clearTripImageView = view.FindViewById<ImageView>(Resource.Id.wpt_trip_clear_imageview);
            clearTripImageView.Visibility = ViewStates.Gone;

            return view;
        }
    }
}
