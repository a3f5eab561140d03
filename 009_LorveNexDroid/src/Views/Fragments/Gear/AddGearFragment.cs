/*
 * Shows a dialog-presented bottom sheet listing the gear types the user can add. OnCreateView
 * inflates the layout, finds the close view and list, and attaches a vertical layout manager and
 * an adapter that builds an AddGearItemViewHolder per row. SetupModelBindings then binds the
 * adapter's items and item clicks to the view model. It depends on OnCreateView having created the
 * adapter first.
 */
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ViewModels.Gear;
using Android.OS;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Gear.ViewHolders;
using LorveNex.Droid.Views.LayoutManagers;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using Android.Widget;

namespace LorveNex.Droid.Views.Fragments.Gear
{
    [MvxDialogFragmentPresentation]
    public class AddGearFragment : BottomSheetBase<AddGearTypeViewModel>
    {
        private TextView _closeTextView;

        private MvxRecyclerView _recyclerView;
        private AnglrRecyclerAdapter _dataAdapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.AddGearFragment, null);

            _closeTextView = view.FindViewById<TextView>(Resource.Id.CloseTextView);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.RecyclerView);

            // The false argument keeps the list in normal top-to-bottom order rather than
            // reversed.
            _recyclerView.SetLayoutManager(new ZaldevanLinearLayoutManager(Context, LinearLayoutManager.Vertical, false));
            // The adapter shares the fragment's binding context, and the factory lambda builds the
            // view holder for each inflated row.
            _dataAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext,
                (v, c) => new AddGearItemViewHolder(v, c));

            _recyclerView.Adapter = _dataAdapter;
            
            return view;
        }

        protected override bool SetupModelBindings()
        {
            BindingSet.Bind(_closeTextView).For("Click").To(vm => vm.CloseCommand);
            // GearTypes feeds the rows. A tap on a row passes that item to
            // GearTypeSelectedCommand.
            BindingSet.Bind(_dataAdapter).For(v => v.ItemsSource).To(vm => vm.GearTypes);
            BindingSet.Bind(_dataAdapter).For(v => v.ItemClick).To(vm => vm.GearTypeSelectedCommand);
            return true;
        }
    }
}
