/*
 * Shows progress on a challenge with three parts: a progress view, a two-column grid of catch
 * photos, and a back button. It works for any ChallengeProgressViewModelEx subtype. OnCreateView
 * inflates the layout, finds the views and wires up the grid adapter. SetupModelBindings then
 * binds those same fields, so the fields must be assigned before it runs.
 * MyChallengeProgressFragment fixes the generic argument to MyChallengeProgressViewModel, which
 * gives the presenter a concrete class.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels;
using PelraRio.Common.ViewModels.Challenges;
using PelraRio.Forms.Common.Converters;
using LorveNex.Droid.UI.Adapter;
using LorveNex.Droid.UI.Adapter.Trips.ViewHolders;
using LorveNex.Droid.UI.Challenges;
using LorveNex.Droid.Views.LayoutManagers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Xamarin.Forms.Platform.Android;

namespace LorveNex.Droid.Views.Fragments.Challenges
{
    /// <summary>
    /// Challenge progress fragment.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class ChallengeProgressFragment<T> : FragmentBase<T>
        where T : ChallengeProgressViewModelEx
    {
        /// <summary>
        /// These fields are assigned in OnCreateView and read by SetupModelBindings, so they are
        /// null until the view exists.
        /// </summary>
        TextView _backButton;
        ChallengeProgressView _progressView;
        MvxRecyclerView _catchesRecyclerView;
        AnglrRecyclerAdapter _catchesDataAdapter;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_challenge_progress, container, false);
            _progressView = view.FindViewById<ChallengeProgressView>(Resource.Id.challenge_progress);
            _backButton = view.FindViewById<TextView>(Resource.Id.back_button);
            _catchesRecyclerView = view.FindViewById<MvxRecyclerView>(Resource.Id.catches_recyclerview);
            // The photo grid has two columns.
            _catchesRecyclerView.SetLayoutManager(new ZaldevanGridLayoutManager(Context, 2));
            // The adapter shares the fragment's binding context so that item views can bind. Each
            // item view is wrapped in a TripPhotoViewHolder.
            _catchesDataAdapter = new AnglrRecyclerAdapter((IMvxAndroidBindingContext)BindingContext, (v, c) => new TripPhotoViewHolder(v, c));

            _catchesRecyclerView.Adapter = _catchesDataAdapter;
            // The header inside the progress view is hidden.
            _progressView.ShowHeader = false;
            // The back button text uses the FontAwesome typeface.
            _backButton.Typeface = FontAwesome;

            return view;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            _ = BindingSet.Bind(_progressView).For(v => v.CompletionPercent)
                                              .To(vm => vm.CompletionPercent);
            // The converter turns the view model's Forms color into an Android color for the
            // progress bar.
            _ = BindingSet.Bind(_progressView).For(v => v.ProgressBarColor)
                                              .To(vm => vm.ProgressBarColor).WithConversion<ColorToAndroidColorConverter>();
            _ = BindingSet.Bind(_progressView).For(v => v.CountLabelText)
                                              .To(vm => vm.CountLabelText);

            // Waypoints supply the photo grid. A tapped item is passed to CatchSelectedCommand.
            _ = BindingSet.Bind(_catchesDataAdapter)
                          .For(v => v.ItemsSource)
                          .To(vm => vm.Waypoints);

            _ = BindingSet.Bind(_catchesDataAdapter)
                            .For(v => v.ItemClick)
                            .To(vm => vm.CatchSelectedCommand);

            // The event is named "Click" as a string because it is an event, not a property.
            _ = BindingSet.Bind(_backButton).For("Click")
                                            .To(vm => vm.CloseCommand);

            return true;
        }
    }

    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.home_fragment_content, true, PopBackStack = MvxPopBackStack.PopThis)]
    public class MyChallengeProgressFragment : ChallengeProgressFragment<MyChallengeProgressViewModel>
    {
    }
}
