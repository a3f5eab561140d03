/*
 * Presents the user's kayaks as a pick list and returns the chosen one to the screen that
 * navigated here. Initialize starts a background load that fills UserKayaksItems and sets
 * ShowEmptyState, and any load failure is logged. KayakNotifyTask exposes the progress of that
 * load. Tapping an item closes the screen with a SelectKayakResult, and CloseAsync closes it with
 * a null result. ViewDestroy cancels a still-pending CloseCompletionSource when the view finishes.
 */
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using System.Linq;

namespace PelraRio.Common.ViewModels.Gear
{
    public class SelectKayakViewModel : UserGearViewModelBase, IMvxViewModelResult<SelectKayakResult>
    {
        private MvxObservableCollection<UserKayakItemViewModel> _userKayakItems = new MvxObservableCollection<UserKayakItemViewModel>();
        private bool _showEmptyState;

        public string Title => "Select Kayak";
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public MvxNotifyTask KayakNotifyTask { get; private set; }

        public MvxObservableCollection<UserKayakItemViewModel> UserKayaksItems
        {
            get => _userKayakItems;
            set => SetProperty(ref _userKayakItems, value);
        }
        public bool ShowEmptyState
        {
            get => _showEmptyState;
            set => SetProperty(ref _showEmptyState, value);
        }

        public override Task Initialize()
        {
            // The load runs on a pool thread and is not awaited, so navigation completes and the
            // view can appear while kayaks are still loading.
            KayakNotifyTask = MvxNotifyTask.Create(Task.Run(() => LoadUserKayaks()), ex =>
            {
                LoggingService.LogException(ex, "Error loading Kayaks in SelectKayakViewModel");
            });

            return base.Initialize();
        }

        private void LoadUserKayaks()
        {
            var kayaks = LoadUserKayakItems();
            UserKayaksItems = new MvxObservableCollection<UserKayakItemViewModel>(kayaks);
            // With zero kayaks the flag becomes true, which lets the view show its empty message
            // in place of the list.
            ShowEmptyState = !UserKayaksItems.Any();
        }


        /// <summary>
        /// Closes the screen with the item's LocalId and Name, where the other pickers use a
        /// RecordId.
        /// </summary>
        public IMvxAsyncCommand<UserKayakItemViewModel> KayakItemSelectedCommand => new MvxAsyncCommand<UserKayakItemViewModel>(async (item) =>
        {
            await NavigationService.Close(this, new SelectKayakResult(item.LocalId, item.Name));
        });

        protected override Task CloseAsync() => NavigationService.Close(this, null);

        public override void ViewDestroy(bool viewFinishing = true)
        {
            if (viewFinishing && CloseCompletionSource != null && !CloseCompletionSource.Task.IsCompleted && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }
    }
}
