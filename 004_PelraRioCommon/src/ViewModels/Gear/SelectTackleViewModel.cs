/*
 * Offers the user's tackle, grouped by category, as a pick list that returns the selected piece.
 * Initialize starts LoadUserGear on a pool thread and logs any load error. LoadUserGear loads
 * items built with TackleItemSelectedCommand, groups them with CategorizeTackleItems and sets
 * ShouldShowEmptyState. Choosing an item closes the screen with its RecordId, GearType and Name,
 * and CloseAsync closes it with null. ViewDestroy cancels a pending CloseCompletionSource when the
 * view finishes.
 */
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;

namespace PelraRio.Common.ViewModels.Gear
{
    public class SelectTackleViewModel : UserGearViewModelBase, IMvxViewModelResult<SelectTackleNavigationResult>
    {
        /// <summary>
        /// This is a plain List rather than an observable collection. The view learns of new tackle
        /// only when the setter replaces the whole list, as LoadUserGear does.
        /// </summary>
        List<UserGearTackleCategoryItemViewModel> _userTackleCategoryItems = new List<UserGearTackleCategoryItemViewModel>();
        private bool _shouldShowEmptyState;

        public string Title { get; } = "Select Tackle";
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        public MvxNotifyTask TackleNotifyTask { get; private set; }

        public override Task Initialize()
        {
            TackleNotifyTask = MvxNotifyTask.Create(Task.Run(() => LoadUserGear()),
            ex => LoggingService.LogException(ex, "Error loading tackle in SelectTackleViewModel"));

            return base.Initialize();
        }

        private void LoadUserGear()
        {
            var items = LoadUserTackleItems(TackleItemSelectedCommand);
            UserTackleCategoryItems = CategorizeTackleItems(items);
            ShouldShowEmptyState = !UserTackleCategoryItems.Any();
        }

        public bool ShouldShowEmptyState
        {
            get => _shouldShowEmptyState;
            set => SetProperty(ref _shouldShowEmptyState, value);
        }

        public List<UserGearTackleCategoryItemViewModel> UserTackleCategoryItems
        {
            get => _userTackleCategoryItems;
            set => SetProperty(ref _userTackleCategoryItems, value);
        }

        /// <summary>
        /// The property builds a new command on every read, so the instance passed into
        /// LoadUserTackleItems is separate from any fetched later. Each instance closes the screen
        /// the same way.
        /// </summary>
        public IMvxAsyncCommand<UserGearTackleItemViewModel> TackleItemSelectedCommand => new MvxAsyncCommand<UserGearTackleItemViewModel>(async (item) =>
        {
            await NavigationService.Close(this, new SelectTackleNavigationResult(item.RecordId, item.GearType, item.Name));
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
