/*
 * Presents earned badges as a carousel, keeping only the highest level of each badge type and
 * brand, and recolors the next button from each page's theme. Prepare builds the items and themes
 * from the bundle and marks the badges as seen in the background. CarouselItemChangedCommand
 * tracks the visible page, and NextCommand either asks the view to show the following page or
 * closes on the last one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using JalvoTro.Shared.Badges;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.PresentationHints;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Data;
using PelraRio.Domain;
using MoreLinq;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using Nito.AsyncEx;

namespace PelraRio.Common.ViewModels.Badges
{
    public class BadgeEarnedViewModel : ViewModelBase, IMvxViewModel<BadgeEarnedBundle>
    {
        public bool NotifyAsNew { get; private set; }

        /// <summary>
        /// True only when the badges are flagged as new and there is more than one item. A null
        /// BadgeItems also yields false.
        /// </summary>
        public bool ShowPaginationDots
        {
            get
            {
                var result = false;

                if (NotifyAsNew)
                {
                    result = BadgeItems?.Count > 1;
                }

                return result;
            }
        }

        private readonly UserBadgeDataService _userBadgeDataService;

        private IEnumerable<ThemedExperienceData> _themes;
        private Color _nextButtonTextColor;
        private Color _nextButtonBackgroundColor;
        private int _currentPage;
        private MvxObservableCollection<BadgeEarnedCarouselItemViewModel> _badgeItems = new MvxObservableCollection<BadgeEarnedCarouselItemViewModel>();
        private readonly MvxInteraction<int> _showItemInteraction = new MvxInteraction<int>();

        public BadgeEarnedViewModel(UserBadgeDataService userBadgeDataService)
        {
            _userBadgeDataService = userBadgeDataService;
        }

        public void Prepare(BadgeEarnedBundle bundle)
        {
            if(bundle == null) return;

            NotifyAsNew = bundle.NotifyAsNew;
            
            var badgeItems = new List<BadgeEarnedCarouselItemViewModel>();

            // MoreLinq's MaxBy keeps every badge tied at the top level. So type A of brand 1 at
            // levels 1, 2 and 3 gives just the level 3 badge, while two level 3 entries would give
            // both.
            var latestBadges = bundle.Badges.Keys
                .GroupBy(b => (b.Type, b.Brand.Id))
                .SelectMany(g => g.MaxBy(b => b.Level));

            foreach (var earnedBadge in latestBadges)
            {
                badgeItems.Add(new BadgeEarnedCarouselItemViewModel(earnedBadge, bundle.Badges[earnedBadge]));
            }

            // Themes come from every bundle value in the bundle's order, and the first one colors
            // the button before any page change.
            _themes = bundle.Badges.Values.SafeToArray();
            
            SetContentForTheme(_themes.FirstOrDefault());

            BadgeItems.ReplaceWith(badgeItems);

            // Marking as seen runs on a background task that is not awaited, so Prepare returns
            // before it finishes.
            Task.Run(() => _userBadgeDataService.MarkAsSeen(bundle.Badges.Keys)).Ignore();
        }

        private void SetContentForTheme(ThemedExperienceData themeData)
        {
            // A missing theme keeps the current button colors.
            if(themeData == null) return;
            
            NextButtonBackgroundColor = themeData.BrandAccentColor.ToColor();
            NextButtonTextColor = themeData.ContentTextColor.ToColor();
        }

        public MvxObservableCollection<BadgeEarnedCarouselItemViewModel> BadgeItems
        {
            get => _badgeItems;
            set => SetProperty(ref _badgeItems, value);
        }

        /// <summary>
        /// With 3 items the last index is 2, so page 2 shows "Close". An empty list gives -1, so
        /// page 0 shows "Next", and only a null list compares against 0.
        /// </summary>
        public string NextButtonText => CurrentPage == (BadgeItems?.Count - 1 ?? 0) ? "Close" : "Next";

        public Color NextButtonTextColor
        {
            get => _nextButtonTextColor;
            set => SetProperty(ref _nextButtonTextColor, value);
        }

        public Color NextButtonBackgroundColor
        {
            get => _nextButtonBackgroundColor;
            set => SetProperty(ref _nextButtonBackgroundColor, value);
        }

        public int CurrentPage
        {
            get => _currentPage;
            set => SetProperty(ref _currentPage, value);
        }

        public IMvxInteraction<int> ShowItemInteraction => _showItemInteraction;

        public IMvxCommand<int> CarouselItemChangedCommand => new MvxCommand<int>(pageIndex =>
        {
            // Repeated or negative indexes are ignored, so the same page reported twice neither
            // logs nor recolors.
            if(CurrentPage == pageIndex || pageIndex < 0) return;
            
            CurrentPage = pageIndex;
            
           // An index past the last item is stored but neither recolors the button nor logs.
           if(CurrentPage < BadgeItems.Count) 
            {
                SetContentForTheme(_themes.ElementAt(CurrentPage));
                
                var props = new Dictionary<string, string>
                {
                    { "TotalPages", $"{BadgeItems?.Count ?? 0}" },
                    { "SelectedPageIndex", $"{pageIndex}" }
                };
                            
                LoggingService.LogEvent("Badge item page selected", properties: props);
            } 
           
            RaisePropertyChanged(nameof(NextButtonText));
        });

        public IMvxAsyncCommand NextCommand => new MvxAsyncCommand(() =>
        {
            // On the last page the command closes. Otherwise it only asks the view for the next
            // index, and CurrentPage is not changed here.
            if (CurrentPage == (BadgeItems?.Count - 1 ?? 0)) return CloseAsync();

            _showItemInteraction.Raise(CurrentPage + 1);

            return Task.CompletedTask;
        });
    }
}
