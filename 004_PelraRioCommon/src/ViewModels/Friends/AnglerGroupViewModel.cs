/*
 * Pages a list of angler profiles into an observable collection through a loader the caller
 * supplies. StartLoadingData resets the paging state, stores the loader and fetches the first
 * batch. LoadMoreData, also reachable through LoadMoreDataCommand, fetches the next batch at
 * offset Skip with size Take and appends the wrapped items to Anglers. A semaphore lets one fetch
 * run at a time, and a short batch marks the end of the data. Whether the group is hidden depends
 * on its own empty state and on an optional predicate set by its owner.
 */
using JalvoTro.Web.Api.Models.Profile;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.Profile;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Friends
{
    public class AnglerGroupViewModel : MvxViewModel
    {
        private MvxObservableCollection<AnglerItemViewModel> _anglers =
            new MvxObservableCollection<AnglerItemViewModel>();

        /// <summary>
        /// Initial and maximum count are both one. LoadMoreData takes it with a zero timeout, so a
        /// call that arrives while a fetch is running returns at once instead of waiting its turn.
        /// </summary>
        private SemaphoreSlim _lockDuringApiCall = new SemaphoreSlim(1, 1);
        public const int MaxRecommendations = 5;

        private bool _hideGroup;

        public bool HideGroup
        {
            // True when a finished load left the group empty, or when the HideRecommendations
            // callback, if one is set, returns true. With no callback, only the stored flag
            // counts.
            get => _hideGroup || (HideRecommendations?.Invoke() ?? false);
            set
            {
                SetProperty(ref _hideGroup, value);
                // ShowGroup is computed from HideGroup, so its bindings are notified here as well.
                RaisePropertyChanged(nameof(ShowGroup));
            }
        }

        public bool ShowGroup
        {
            get => !HideGroup;
            set => RaisePropertyChanged(nameof(ShowGroup));
        }

        public Func<bool> HideRecommendations { get; set; }

        public IMvxAsyncCommand LoadMoreDataCommand =>
            new MvxAsyncCommand(LoadMoreData);

        private async Task LoadMoreData()
        {
            // Wait(0) tries once without blocking. False means another load holds the slot, and
            // this call is dropped rather than run later.
            if (!_lockDuringApiCall.Wait(0)) return;

            try
            {
                if (!AllDataLoaded)
                {
                    var result = await LoadBatch(Skip, Take);

                    if (result.Failure)
                    {
                        // Search loaders return this message when a response belongs to an older
                        // query. Another fetch is started on the thread pool and not awaited. Skip
                        // has not been advanced, so it asks for the same page again.
                        if (result.FailureMessage == "Stale Results")
                            Task.Run(() => LoadMoreData()).Ignore();

                        return;
                    }

                    // A batch shorter than Take means the source is exhausted. For example, with
                    // Take 5 and 3 profiles returned, AllDataLoaded is set, and later calls do
                    // nothing until StartLoadingData resets it. A full batch leaves it false, so
                    // one more call is made.
                    if (result.Payload.Length < Take)
                        AllDataLoaded = true;

                    // Skip advances by the requested size, not the returned count. With Take 10
                    // the offsets go 0, 10, 20.
                    Skip += Take;

                    Anglers.AddRange(result.Payload.Select(p => new AnglerItemViewModel(p, ProfileImageType)
                    {
                        EnableLiveBadge = false
                    }));

                    // The group is hidden only when nothing at all has been loaded.
                    HideGroup = !Anglers.Any();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed so the command's task completes normally.
                // The finally block still frees the semaphore.
                LoggingService.LogException(ex);
            }
            finally
            {
                _lockDuringApiCall.Release();
            }
        }

        /// <summary>
        /// Resets paging and replaces the loader before fetching page one. The loader receives
        /// (skip, take). If a fetch already holds the semaphore, this first-page call is dropped.
        /// </summary>
        internal async Task StartLoadingData(Func<int, int, Task<ServiceResult<ProfileModel[]>>> loadBatch)
        {
            AllDataLoaded = false;
            Skip = 0;
            LoadBatch = loadBatch;
            Anglers.Clear();

            await LoadMoreData();
        }

        private bool AllDataLoaded;
        private int Skip = 0;
        private Func<int, int, Task<ServiceResult<ProfileModel[]>>> LoadBatch;

        /// <summary>
        /// Page size passed to the loader and compared against each batch's length. It is 5 unless
        /// the owner sets it.
        /// </summary>
        public int Take { get; set; } = 5;
        public string Title { get; set; }

        private string _noAnglersMessage;

        public string NoAnglersMessage
        {
            get => _noAnglersMessage;
            set
            {
                SetProperty(ref _noAnglersMessage, value);
            }
        }

        public MvxObservableCollection<AnglerItemViewModel> Anglers
        {
            get => _anglers;
            private set => SetProperty(ref _anglers, value);
        }

        public ProfileImageType ProfileImageType { get; set; } = ProfileImageType.ShowMinimal;

        /// <summary>
        /// Forwards the palette change to every loaded item.
        /// </summary>
        public void AppPaletteChanged()
        {
            foreach (var a in _anglers)
                a.AppPaletteChanged();
        }

        public virtual IPageColorPalette ColorPalette =>
            Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;
    }
}
