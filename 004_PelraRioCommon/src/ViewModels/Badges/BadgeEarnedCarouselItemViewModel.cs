/*
 * Takes an earned badge and its theme data once, in the constructor, and copies the values a
 * badge-earned carousel page shows into read-only properties. The theme supplies the background,
 * header image and text colour, and the badge supplies its name, description and completion date.
 */
using System.Drawing;
using JalvoTro.Shared;
using PelraRio.Domain;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Badges
{
    public partial class BadgeEarnedCarouselItemViewModel : MvxViewModel
    {
        public UserBadge UserBadge { get; }
        public string BackgroundImageResource { get; }
        public string HeaderImageResource { get; }
        public string BadgeDescription { get; }

        public string BadgeEarnedText { get; }
        public string BadgeName { get; }
        public Color ContentTextColor { get; }

        public BadgeEarnedCarouselItemViewModel(UserBadge userBadge, ThemedExperienceData themeData)
        {
            UserBadge = userBadge;
            BackgroundImageResource = themeData.BadgeEarnedBackgroundImageName;
            HeaderImageResource = themeData.HeaderImageViewName;
            BadgeDescription = userBadge.EarnedEventDescription;
            // The theme's colour value is turned into a System.Drawing.Color via ToColor.
            ContentTextColor = themeData.ContentTextColor.ToColor();

            BadgeName = UserBadge.Name;

            // BadgeEarnedText stays null when the badge has no Earned date. Otherwise the "MMM dd,
            // yyyy" format gives an abbreviated month name, a two-digit day and a four-digit year,
            // using the current culture.
            if (userBadge.Earned != null) BadgeEarnedText = "Completed on " + userBadge.Earned.Value.ToString("MMM dd, yyyy");
        }
    }
}
