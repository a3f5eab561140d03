/*
 * Shows one section of a user's profile and decides whether to show loading, data or an empty
 * state. MvvmCross calls Prepare first, which copies the navigation Params into the properties.
 * Initialize then awaits the base setup, runs one of two loaders depending on IsSelf, and clears
 * Loading. Subclasses supply both loaders, HasData and the two empty-state view models. The loaded
 * data drives DisplayEmptyState and EmptyProfileStateViewModel.
 */
using MvvmCross.Commands;
using System;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Profile
{
    public abstract class BaseProfileChildViewModel : ViewModelBase, MvvmCross.ViewModels.IMvxViewModel<BaseProfileChildViewModel.Params>
    {
        /// <summary>
        /// Navigation argument handed to Prepare, which copies each field into the matching
        /// property.
        /// </summary>
        public class Params
        {
            public Guid UserId;
            public bool IsSelf;
            public bool IsFriend;
            public string DisplayName;

            public Params(Guid userId, bool isSelf, bool isFriend, string displayName) {
                UserId = userId;
                IsSelf = isSelf;
                IsFriend = isFriend;
                DisplayName = displayName;
            }
        }

        protected abstract EmptyProfileStateViewModel MyEmptyStateViewModel { get; }
        protected abstract EmptyProfileStateViewModel OtherEmptyStateViewModel { get; }

        /// <summary>
        /// Starts true so DisplayEmptyState stays false while the first load runs, rather than
        /// showing an empty state before any data could arrive.
        /// </summary>
        bool _loading = true;

        protected bool IsSelf { get; private set; }
        public bool IsFriend { get; private set; }
        protected Guid UserId { get; private set; }
        protected string DisplayName { get; private set; }

        public bool DisplayEmptyState => !HasData && !Loading;
        /// <summary>
        /// Read after Prepare, so the choice follows the IsSelf value passed in; before Prepare,
        /// IsSelf is false and the other-user view model is returned.
        /// </summary>
        public EmptyProfileStateViewModel EmptyProfileStateViewModel => IsSelf ? MyEmptyStateViewModel : OtherEmptyStateViewModel;

        public bool Loading {
            get => _loading;
            set {
                // DisplayEmptyState and HasData are computed from other state, so bound views only
                // re-read them when these change events are raised alongside Loading.
                SetProperty(ref _loading, value);
                RaisePropertyChanged(() => DisplayEmptyState);
                RaisePropertyChanged(() => HasData);
            }
        }

        public override async Task Initialize() {
            await base.Initialize();

            if (IsSelf) {
                await LoadLocalUserData();
            }
            else {
                await LoadOtherUserData();
            }

            // Runs only after the chosen loader finishes. If the loader throws, Loading stays true
            // and DisplayEmptyState never becomes true.
            Loading = false;
        }

        /// <summary>
        /// These private setters are assigned only here, so the values must be in place before
        /// Initialize picks a loader.
        /// </summary>
        public void Prepare(Params p) {
            UserId = p.UserId;
            IsSelf = p.IsSelf;
            IsFriend = p.IsFriend;
            DisplayName = p.DisplayName;
        }

        protected abstract Task LoadLocalUserData();
        protected abstract Task LoadOtherUserData();
        protected abstract bool HasData { get; }
    }
}
