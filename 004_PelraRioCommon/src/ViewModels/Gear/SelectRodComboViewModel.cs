/*
 * Lists the user's rod combos grouped into categories and returns the one that is picked.
 * Initialize launches LoadUserRigs on a pool thread. LoadUserRigs builds item view models with
 * RodComboSelectedCommand passed in, groups them, then publishes the groups and the empty-state
 * flag on the UI thread. Choosing a combo closes the screen with its name and RecordId, and
 * CloseAsync closes it with null. ViewDestroy cancels CloseCompletionSource if the view finishes
 * before that source completes.
 */
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using System.Linq;

namespace PelraRio.Common.ViewModels.Gear
{
    public class SelectRodComboViewModel : UserGearViewModelBase, IMvxViewModelResult<SelectRodComboNavigationResult>
    {
        private MvxObservableCollection<UserGearRodComboCategoryItemViewModel> _userRodCombos = new MvxObservableCollection<UserGearRodComboCategoryItemViewModel>();
        private bool _shouldShowEmptyState;

        public string Title { get; } = "Select Rod Combo";
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        public MvxNotifyTask LoadRigsNotifyTask { get; private set; }

        public override Task Initialize()
        {
            LoadRigsNotifyTask = MvxNotifyTask.Create(Task.Run(() => LoadUserRigs()));
            return base.Initialize();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // This runs only when the view is finishing and the source is still pending. Anything
            // awaiting CloseCompletionSource.Task then sees cancellation instead of waiting
            // indefinitely. A destroy with viewFinishing false leaves the source untouched.
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        private void LoadUserRigs()
        {
            UserRodComboCategoryItems.Clear();
            var items = LoadUserRodComboItems(RodComboSelectedCommand);
            var categoryVMs = CategorizeRodComboItems(items);

            // Assigning a new collection replaces the old reference, so bindings refresh once. If
            // no groups are produced, ShouldShowEmptyState becomes true.
            RunOnUIThread(() =>
            {
                UserRodComboCategoryItems = new MvxObservableCollection<UserGearRodComboCategoryItemViewModel>(categoryVMs);
                ShouldShowEmptyState = !UserRodComboCategoryItems.Any();
            });

        }

        public bool ShouldShowEmptyState
        {
            get => _shouldShowEmptyState;
            set => SetProperty(ref _shouldShowEmptyState, value);
        }

        public MvxObservableCollection<UserGearRodComboCategoryItemViewModel> UserRodComboCategoryItems
        {
            get => _userRodCombos;
            set => SetProperty(ref _userRodCombos, value);
        }

        public IMvxAsyncCommand<UserGearRodComboItemViewModel> RodComboSelectedCommand => new MvxAsyncCommand<UserGearRodComboItemViewModel>(async (item) =>
        {
            await NavigationService.Close(this, new SelectRodComboNavigationResult(item.Name, item.RecordId));
        });

        protected override Task CloseAsync() => NavigationService.Close(this, null);
    }
}
