/*
 * Extends the product onboarding data with one extra image for the Bullseye product. The base
 * constructors fill the view model queue, colours, header and background views, exit rule and
 * sender type. Each constructor here then adds only the image, taken either from an explicit
 * argument or from the themed experience data.
 */
using System;
using System.Collections.Generic;
using PelraRio.Common.Models.Domain.ThemedExperiences;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Extension of the <see cref="ProductOnboardingBundle"/> that also
    /// ties in the temeded experience data for the bullseye.
    /// </summary>
    public class BullseyeOnboardingBundle : ProductOnboardingBundle
    {
        /// <summary>
        /// Publicly settable, so later code can replace the image after construction.
        /// </summary>
        public string BullseyeImage { get; set; }

        public BullseyeOnboardingBundle(
            IEnumerable<Type> viewModels,
            string brandName,
            string productName,
            string brandAccentColorHex,
            string contentTextColor,
            string headerImageView,
            string backgroundImageView,
            bool allowEarlyExit,
            Type senderType,
            string productImage) : base(
            viewModels,
            brandName,
            productName,
            brandAccentColorHex,
            contentTextColor,
            headerImageView,
            backgroundImageView,
            allowEarlyExit,
            senderType)
        {
            BullseyeImage = productImage;
        }

        public BullseyeOnboardingBundle(ThemedExperienceNavigationSource source, BullseyeThemedExperienceData data,
            Type senderType) : base(source, data, senderType)
        {
            // Data must not be null, because the base constructor has already read from it before
            // this line runs.
            BullseyeImage = data.BullseyeImage;
        }
    }
}
