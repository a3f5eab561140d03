/*
 * Two bottom-sheet dialog fragments show river readings: one shows the details of a single gage,
 * and one shows a seven-day streamflow forecast entry. Each one inflates its layout in
 * OnCreateView and keeps the child views it needs in fields. SetupModelBindings then connects
 * those fields to view-model properties and commands. The fields must be assigned before the
 * bindings are built, because the bindings read them. The gage fragment also exposes
 * GraphImageData as a bindable property that turns incoming bytes into a bitmap, and it binds a
 * progress bar and a "no graph" label to the view model's graph-loading state.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.FishMode;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.Views.Fragments.FishMode
{
    /// <summary>
    /// The MvvmCross presenter shows this view as a dialog fragment when navigation targets its
    /// view model.
    /// </summary>
    [MvxDialogFragmentPresentation]
    public class USGSGageDetailFragment : BottomSheetBase<USGSGageDetailViewModel>
    {
        /// <summary>
        /// These view references are cached from the inflated layout and stay null until
        /// OnCreateView has run.
        /// </summary>
        private TextView _closeTextView;
        private TextView _nameTextView;
        private TextView _dataSourceTextView;
        private TextView _lastUpdatedValueTextView;
        private TextView _heightValueTextView;
        private TextView _flowValueTextView;

        private ImageView _graphImageView;
        private TextView _noGraphTextView;
        private ProgressBar _graphImageProgressBar;
        private LinearLayout _moreInfoContainer;
        private TextView _moreInfoArrowTextView;
        /// <summary>
        /// Holds the last bytes received through binding, so the getter can return them; the
        /// displayed bitmap is derived from this in the setter.
        /// </summary>
        private byte[] _graphImageData;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base call's return value is discarded; this method returns its own
            // binding-inflated layout instead.
            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate inflates through the MvvmCross binding context so the layout's views
            // take part in this fragment's bindings; it is given no parent view group.
            var view = this.BindingInflate(Resource.Layout.fragment_usgs_gage_detail, null);

            _closeTextView = view.FindViewById<TextView>(Resource.Id.detail_close_textview);
            _nameTextView = view.FindViewById<TextView>(Resource.Id.detail_name_textview);
            _dataSourceTextView = view.FindViewById<TextView>(Resource.Id.detail_data_source_textview);
            _lastUpdatedValueTextView = view.FindViewById<TextView>(Resource.Id.detail_last_updated_value);
            _heightValueTextView = view.FindViewById<TextView>(Resource.Id.detail_height_value);
            _flowValueTextView = view.FindViewById<TextView>(Resource.Id.detail_flow_value);

            _graphImageView = view.FindViewById<ImageView>(Resource.Id.detail_graph_image_view);
            _noGraphTextView = view.FindViewById<TextView>(Resource.Id.detail_no_graph_textview);
            _graphImageProgressBar = view.FindViewById<ProgressBar>(Resource.Id.detail_graph_image_progress_bar);
            _moreInfoContainer = view.FindViewById<LinearLayout>(Resource.Id.detail_more_info_container);
            _moreInfoArrowTextView = view.FindViewById<TextView>(Resource.Id.detail_more_info_arrow_textview);

            // Both labels render icon glyphs, so they need the FontAwesome typeface; with the
            // default font they would show plain characters.
            _closeTextView.Typeface = FontAwesome;
            _moreInfoArrowTextView.Typeface = FontAwesome;

            return view;
        }

        protected override bool SetupModelBindings()
        {
            // Base bindings are set up first; the base result is ignored and this override always
            // reports true.
            base.SetupModelBindings();

            // A "Click" binding runs CloseCommand when the close label is tapped.
            this.BindingSet.Bind(_closeTextView).For("Click").To(vm => vm.CloseCommand);
            // With no target named, each label binds its default text property, so these values
            // appear as the view model supplies them.
            this.BindingSet.Bind(_nameTextView).To(vm => vm.Name);
            this.BindingSet.Bind(_dataSourceTextView).To(vm => vm.DataSource);
            this.BindingSet.Bind(_lastUpdatedValueTextView).To(vm => vm.LastUpdatedText);
            this.BindingSet.Bind(_heightValueTextView).To(vm => vm.HeightInFeet);
            this.BindingSet.Bind(_flowValueTextView).To(vm => vm.FlowCfs);

            // The graph bytes bind to this fragment's own property rather than to the ImageView,
            // so the setter can decode them into a bitmap.
            this.BindingSet.Bind(this).For(v => v.GraphImageData).To(vm => vm.GraphImageData);
            // The "Visibility" converter turns the boolean into a view visibility, so the label
            // shows only when NoGraphImageFound is true.
            this.BindingSet.Bind(_noGraphTextView).For("Visibility").To(vm => vm.NoGraphImageFound).WithConversion("Visibility");
            // Binding through GraphImageNotifyTask.IsNotCompleted shows the spinner while the
            // graph load task is still running and hides it once that task finishes.
            this.BindingSet.Bind(_graphImageProgressBar).For("Visibility").To(vm => vm.GraphImageNotifyTask.IsNotCompleted).WithConversion("Visibility");
            this.BindingSet.Bind(_moreInfoContainer).For("Click").To(vm => vm.MoreInfoCommand);
            
            return true;
        }

        /// <summary>
        /// Setting a non-null array decodes it and shows it in the graph image view; setting null
        /// clears that image view.
        /// </summary>
        public byte[] GraphImageData
        {
            get => _graphImageData;
            set
            {
                _graphImageData = value;
                if (value != null)
                {
                    // BitmapFactory.DecodeByteArray returns null for bytes it cannot decode, so
                    // undecodable data also leaves the image view empty.
                    var bitmap = BitmapFactory.DecodeByteArray(value, 0, value.Length);
                    _graphImageView.SetImageBitmap(bitmap);
                }
                else
                {
                    _graphImageView.SetImageBitmap(null);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same inflate-then-bind pattern as the gage fragment, but shows text only, with
    /// no image handling.
    /// </summary>
    [MvxDialogFragmentPresentation]
    public class SevenDayStreamflowDetailsFragment : BottomSheetBase<SevenDayStreamflowDetailsVieweModel>
    {
        private TextView _closeTextView;
        private TextView _nameTextView;
        private TextView _flowTextView;
        private TextView _deviationTextView;
        private TextView _velocityTextView;
        private TextView _forecastDateTextView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_seven_day_streamflow_detail, null);

            _closeTextView = view.FindViewById<TextView>(Resource.Id.seven_day_streamflow_detail_close_textview);
            _nameTextView = view.FindViewById<TextView>(Resource.Id.seven_day_streamflow_detail_name_textview);
            _flowTextView = view.FindViewById<TextView>(Resource.Id.seven_day_streamflow_detail_flow_textview);
            _deviationTextView = view.FindViewById<TextView>(Resource.Id.seven_day_streamflow_detail_deviation_textview);
            _velocityTextView = view.FindViewById<TextView>(Resource.Id.seven_day_streamflow_detail_velocity_textview);
            _forecastDateTextView = view.FindViewById<TextView>(Resource.Id.seven_day_streamflow_detail_forecast_date_textview);

            // Only the close label shows a glyph in this layout, so it is the only one switched to
            // FontAwesome.
            _closeTextView.Typeface = FontAwesome;
            return view;
        }

        protected override bool SetupModelBindings()
        {
            // As in the gage fragment, base bindings come first and the method always returns
            // true.
            base.SetupModelBindings();

            this.BindingSet.Bind(_closeTextView).For("Click").To(vm => vm.CloseCommand);
            this.BindingSet.Bind(_nameTextView).To(vm => vm.Name);
            this.BindingSet.Bind(_flowTextView).To(vm => vm.FlowCfs);
            this.BindingSet.Bind(_deviationTextView).To(vm => vm.Deviation);
            this.BindingSet.Bind(_velocityTextView).To(vm => vm.AverageVelocity);
            // Every value, including the forecast date, is bound as the view model supplies it; no
            // converter is applied here.
            this.BindingSet.Bind(_forecastDateTextView).To(vm => vm.ForecastDate);

            return true;
        }
    }
}
