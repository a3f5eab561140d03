/*
 * A bottom-sheet picker that lists a caller-supplied adapter vertically and starts scrolled to the
 * selected item. OnCreateView inflates the layout, attaches the adapter and wires Done to Dismiss.
 * OnStart then stretches the sheet container to full height. After the next layout pass, it swaps
 * in LockPeekBottomSheetBehavior with a peek of 35% of the display height and bottom padding of
 * 65%.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.Views.LayoutManagers;
using Google.Android.Material.BottomSheet;
using MvvmCross.DroidX.RecyclerView;

namespace LorveNex.Droid.Views.Subviews.Controls
{
    public class PickerDialogFragment<TModel> : BottomSheetDialogFragment
    {
        private RecyclerView _recyclerView;
        private readonly PickerDialogAdapter<TModel> _dataAdapter;
        private readonly TModel _selectedItem;

        public PickerDialogFragment(PickerDialogAdapter<TModel> adapter, TModel selectedItem)
        {
            _dataAdapter = adapter;
            _selectedItem = selectedItem;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base result is discarded; the view returned below is built from the picker
            // layout instead.
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with a null root, so no parent layout parameters apply to the root; the
            // dialog fragment attaches the returned view itself.
            var view = Activity.LayoutInflater.Inflate(Resource.Layout.view_alternative_picker, null);
            var layoutManager = new ZaldevanLinearLayoutManager(Context, LinearLayoutManager.Vertical, false);
            _recyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.materialPickerContainerRecyclerView);
            _recyclerView.SetLayoutManager(layoutManager);
            _recyclerView.SetAdapter(_dataAdapter);

            var doneButton = view.FindViewById<TextView>(Resource.Id.materialPickerContainerDone);
            doneButton.Click += (sender, e) =>
            {
                Dismiss();
            };

            // The starting scroll position comes entirely from the adapter's lookup of the
            // selected item, which can run before any layout has happened.
            layoutManager.ScrollToPosition(_dataAdapter.GetPositionOfItem(_selectedItem));

            return view;
        }
        
        public override void OnStart()
        {
            base.OnStart();

            // Content parent (frame layout) height is at least peek height, so force view to take up all available height
            if (Dialog != null)
            {
                var content = Dialog.FindViewById(Google.Android.Material.Resource.Id.design_bottom_sheet);
                content.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;

                // Posted so it runs once the view is attached and View.Parent is the sheet
                // container; the CoordinatorLayout.LayoutParams cast below depends on that.
                View.Post(() =>
                {
                    var behavior = new Behaviors.LockPeekBottomSheetBehavior();

                    var displayMetrics = new Android.Util.DisplayMetrics();
                    Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
                    var deviceHeight = displayMetrics.HeightPixels;

                    var parent = (View)View.Parent;
                    // Worked numbers: on a 2000-pixel-tall display the bottom padding is 1300 and
                    // the peek height below is 700, which together make the full height.
                    parent.SetPadding(0, 0, 0, (int)(deviceHeight * 0.65f));
                    var eparams = (AndroidX.CoordinatorLayout.Widget.CoordinatorLayout.LayoutParams)parent.LayoutParameters;
                    eparams.Behavior = behavior;


                    // The peek height is set on the behavior after the behavior is attached to the
                    // container's layout parameters.
                    behavior.PeekHeight = (int)(deviceHeight * 0.35f);
                });
            }
        }
    }
}
