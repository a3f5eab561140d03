/*
 * Lists the view model's trip item view models in a two-column grid inside the container activity,
 * with each cell built by TripItemViewHolder. OnCreateView looks up the views and creates the
 * adapter, and SetupModelBindings then binds those same fields. Tapping an item runs the edit
 * command and the save button runs the save command. Cancel closes the whole flow through the host
 * activity's view model rather than through this fragment's own view model.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.AnglrVision;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Trips.ViewHolders;
using LorveNex.Droid.Views.Fragments;
using LorveNex.Droid.Views.LayoutManagers;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Presenters.Attributes;

namespace LorveNex.Droid.UI.AnglrVision
{
    /// <summary>
    /// Presented into the container activity's fragment container and added to the back stack.
    /// </summary>
    [MvxFragmentPresentation(typeof(AnglrVisionDetectedTripsContainerViewModel), Resource.Id.zaldevan_vision_detected_trips_container_activity_fragment_container, addToBackStack: true)]
    public class AnglrVisionDetectedTripsFragment : FragmentBase<AnglrVisionDetectedTripsViewModel>
    {
        private TextView _cancelButton;
        private TextView _titleTextView;
        private TextView _headerTextView;
        private MvxRecyclerView _recyclerView;
        private AnglrRecyclerAdapter _recyclerAdapter;
        private Button _saveButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Inflated with a null parent, so the view is not attached here; Android attaches the
            // view that OnCreateView returns.
            var view = this.BindingInflate(Resource.Layout.anglr_vision_detected_trips_view, null);
            _cancelButton = view.FindViewById<TextView>(Resource.Id.zaldevan_vision_detected_trips_cancel_textview);
            _titleTextView = view.FindViewById<TextView>(Resource.Id.zaldevan_vision_detected_trips_title_textview);
            _headerTextView = view.FindViewById<TextView>(Resource.Id.zaldevan_vision_detected_trips_header_textview);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.zaldevan_vision_detected_trips_recyclerview);
            _saveButton = view.FindViewById<Button>(Resource.Id.zaldevan_vision_detected_trips_save_button);

            _recyclerAdapter = new AnglrRecyclerAdapter(MvxAndroidBindingContext, (v, c) => new TripItemViewHolder(v, c));
            _recyclerView.Adapter = _recyclerAdapter;
            _recyclerView.SetLayoutManager(new ZaldevanGridLayoutManager(Context, 2));
            _cancelButton.Click += async (sender, e) => await GoBack();

            return view;
        }

        /// <summary>
        /// Closes through the host activity's view model, and yields a null task when the host is
        /// not the container activity or has no view model.
        /// </summary>
        public Task GoBack() => (Activity as AnglrVisionDetectedTripsContainerActivity)?.ViewModel?.CloseCommand.ExecuteAsync();

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();
            BindingSet.Bind(_titleTextView).To(vm => vm.Title);
            BindingSet.Bind(_headerTextView).To(vm => vm.HeaderText);
            BindingSet.Bind(_recyclerAdapter).For(v => v.ItemsSource).To(vm => vm.TripItemViewModels);
            // MvvmCross passes the tapped trip item to EditTripCommand as its parameter.
            BindingSet.Bind(_recyclerAdapter).For(v => v.ItemClick).To(vm => vm.EditTripCommand);
            BindingSet.Bind(_saveButton).To(vm => vm.SaveTripsCommand);
            return true;
        }
    }
}
