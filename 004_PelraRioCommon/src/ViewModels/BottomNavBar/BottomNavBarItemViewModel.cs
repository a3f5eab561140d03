/*
 * Base state for one bottom-bar tab: a selected flag plus badge text, margin and indicator, each
 * badge property raising change notification through SetProperty.
 */
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.BottomNavBar
{
    public class BottomNavBarItemViewModel : MvxViewModel
    {
        /// <summary>
        /// A single space shows a badge with no text, while an empty string hides the badge;
        /// subclasses choose between the two.
        /// </summary>
        protected const string ShowEmptyBadge = " ";
        protected const string HideBadge = "";

        private string _badgeText;
        private string _badgeMargin;
        private bool _badgeShowIndicator;

        public bool IsSelected { get; set; }

        public string BadgeText
        {
            get => _badgeText;
            set
            {
                this.SetProperty(ref _badgeText, value);
            }
        }

        public string BadgeMargin
        {
            get => _badgeMargin;
            set
            {
                this.SetProperty(ref _badgeMargin, value);
            }
        }

        public bool BadgeShowIndicator
        {
            get => _badgeShowIndicator;
            set
            {
                this.SetProperty(ref _badgeShowIndicator, value);
            }
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);
        }
    }
}
