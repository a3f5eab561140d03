/*
 * Base for paged carousel steps in product onboarding. Subclasses must fill CarouselItems before
 * calling base.Initialize, which copies ContentTextColor onto each item present at that moment.
 * The view reports swipes through CurrentCarouselItemChanged, which stores CurrentPage and logs an
 * analytics event with the brand, the product and the index. ContinueCommand either asks the view
 * to show the next page through ShowItemInteraction or, on the last page, leaves the carousel for
 * the next onboarding step.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using JalvoTro.Shared;
using PelraRio.Common.Models.Navigation;
using PelraRio.Common.Services.Data.Gear;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ProductOnboarding.Base
{
    public abstract class BaseCarouselViewModel : BaseProductOnboardingViewModel
    {
        protected readonly BrandDataService _brandDataService;

        public BaseCarouselViewModel(BrandDataService brandDataService)
        {
            _brandDataService = brandDataService;
        }

        private readonly MvxInteraction<int> _showItemInteraction = new MvxInteraction<int>();

        public virtual string NextButtonTitle => "Next";
        public abstract Color NextCommandTextColor { get; }
        public IMvxInteraction<int> ShowItemInteraction => _showItemInteraction;

        protected int PageCount => CarouselItems?.Count ?? 0;

        public MvxObservableCollection<CarouselItemViewModel> CarouselItems {
            get => _carouselItems;
            set => SetProperty(ref _carouselItems, value);
        }

        public int CurrentPage {
            get => _currentPage;
            set => SetProperty(ref _currentPage, value);
        }

        private MvxObservableCollection<CarouselItemViewModel> _carouselItems = new MvxObservableCollection<CarouselItemViewModel>();

        private int _currentPage;

        public override Task Initialize()
        {
            SetupCarouselTextColor();
            
            return base.Initialize();
        }

        private void SetupCarouselTextColor()
        {
            foreach(var carouselItem in CarouselItems)
            {
                carouselItem.TextColor = ContentTextColor;
            }
        }

        public IMvxAsyncCommand ContinueCommand => new MvxAsyncCommand(() =>
        {
            // For example, with two pages, pressing on page 0 raises the interaction with 1. On
            // page 1, which equals PageCount - 1, the carousel ends and the next queued screen
            // opens.
            if (CurrentPage == PageCount - 1) return NavigateToNextPage();
            else
            {
                // Only the view moves the carousel here. CurrentPage changes later, when the view
                // reports the new index back through CurrentCarouselItemChanged.
                _showItemInteraction.Raise(CurrentPage + 1);
                return Task.CompletedTask;
            }
        });

        public IMvxCommand<int> CurrentCarouselItemChanged => new MvxCommand<int>(pageIndex =>
        {
            // Ignoring an index that has not changed keeps repeated reports from logging duplicate
            // events.
            if (CurrentPage == pageIndex) return;

            CurrentPage = pageIndex;

            var properties = new Dictionary<string, string> {
                { "Product", BrandOnboardingData.ProductName }, 
                { "Brand", BrandOnboardingData.BrandName }, 
                { "SelectedPageIndex", pageIndex.ToString() }
            };
            
            LoggingService.LogEvent("Onboarding carousel page selected", properties: properties);
        });
    }
}
