using System;
using System.Collections.Generic;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using MvvmCross;

namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed to launch a Onboarding experience for a brand gear
    /// </summary>
    public class ProductOnboardingBundle
    {
        /// <summary>
        /// Holds all ViewModels list that will be presented to the user indicating expeiriencing
        /// </summary>
        public Queue<Type> ViewModels { get; set; }

        /// <summary>
        /// Name of the Brand
        /// </summary>
        public string BrandName { get; set; }

        /// <summary>
        /// Name of the Product the user will connect
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Hex value for the brand specfic accent
        /// </summary>
        public string BrandAccentColorHex { get; set; }
        
        /// <summary>
        /// View name to display for header
        /// </summary>
        public string HeaderImageView { get; set; }

        /// <summary>
        /// View name to display for background
        /// </summary>
        public string BackgroundImageView { get; set; }

        /// <summary>
        /// Allows the user to skip out of the onboarding
        /// </summary>
        public bool AllowEarlyExit { get; set; }

        /// <summary>
        /// The sender Type this bundle was navigated from
        /// Allows you to return back to that screen once the bundle process/pop completes
        /// like cancels and complete the screen
        /// </summary>
        public Type SenderType { get; set; }

        /// <summary>
        /// Generic data that will need to be passed over if specific onboarding views have specific requirements to from
        /// the View Model stack
        /// </summary>
        public Dictionary<string, object> Data { get; }

        /// <summary>
        /// Read-only, unlike the other presentation fields, so it can only be set through a
        /// constructor.
        /// </summary>
        public string ContentTextColor { get; }

        /// <summary>
        /// Constructor for generically supported items without any specific onboarding function supported
        /// </summary>
        /// <param name="viewModels"></param>
        /// <param name="brandName"></param>
        /// <param name="productName"></param>
        /// <param name="brandAccentColorHex"></param>
        /// <param name="headerImageView"></param>
        /// <param name="backgroundImageView"></param>
        /// <param name="allowEarlyExit"></param>
        /// <param name="senderType"></param>
        public ProductOnboardingBundle(
            IEnumerable<Type> viewModels,
            string brandName,
            string productName,
            string brandAccentColorHex,
            string contentTextColor,
            string headerImageView,
            string backgroundImageView,
            bool allowEarlyExit,
            Type senderType)
        {
            // Copied into a queue so screens can be taken in order, one by one, without changing
            // the caller's list; viewModels must not be null.
            ViewModels = new Queue<Type>(viewModels);
            BrandName = brandName;
            ProductName = productName;
            BrandAccentColorHex = brandAccentColorHex;
            ContentTextColor = contentTextColor;
            HeaderImageView = headerImageView;
            BackgroundImageView = backgroundImageView;
            AllowEarlyExit = allowEarlyExit;
            SenderType = senderType;
            // Always starts empty so onboarding screens can pass values to later screens in the
            // sequence.
            Data = new Dictionary<string, object>();
        }

        /// <summary>
        /// Builds the bundle from themed data for one navigation source, so the same brand can show
        /// different steps and exit rules depending on where onboarding started.
        /// </summary>
        public ProductOnboardingBundle(
            ThemedExperienceNavigationSource source,
            ThemedExperienceData data,
            Type senderType)
        {
            // The screen sequence depends on the source, for example a different stack for
            // different entry points.
            ViewModels = new Queue<Type>(
                data.GetOnboardingViewModelStackForOnboardingSource(source));
            BrandName = data.BrandName;
            ProductName = data.OnboardingProductTitle;
            BrandAccentColorHex = data.BrandAccentColor;
            ContentTextColor = data.ContentTextColor;
            HeaderImageView = data.HeaderImageViewName;
            BackgroundImageView = data.BackgroundImageViewName;
            // Early exit is worked out per source instead of being fixed for the brand.
            AllowEarlyExit = data.ShouldOnboardingAllowEarlyExit(source);
            SenderType = senderType;
            Data = new Dictionary<string, object>();
        }
    }
}
