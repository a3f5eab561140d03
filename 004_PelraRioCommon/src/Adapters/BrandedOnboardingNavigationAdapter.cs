/*
 * Starts or prepares an onboarding flow for a themed experience. Both methods create the
 * experience data type T and reject a navigation source that yields an empty view-model stack.
 * They then wrap the source, data and sender type in a bundle, using the Bullseye bundle when the
 * data is Bullseye data. StartOnboardingNavigation copies optional extra flow data into the bundle
 * and navigates to the first view model. CreateInstanceRequest returns an instance request for
 * that first view model together with the bundle, and the caller does the navigating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Models.Domain.ThemedExperiences;
using PelraRio.Common.Models.Navigation.Bundles;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace PelraRio.Common.Adapters
{
    public class BrandedOnboardingNavigationAdapter
    {
        private readonly IMvxNavigationService _navigationService;

        public BrandedOnboardingNavigationAdapter(IMvxNavigationService navigationService) => _navigationService = navigationService;

        /// <summary>
        /// Start navigation flow for the given onboarding experience
        /// </summary>
        public async Task StartOnboardingNavigation<T>(
            ThemedExperienceNavigationSource source,
            Type senderType,
            Dictionary<string, object> dataForFlow = null)
            where T : ThemedExperienceData, new()
        {
            var data = new T();
            // The stack is only checked for emptiness here. The view model actually opened is
            // taken from the bundle's ViewModels queue.
            var navStack = data.GetOnboardingViewModelStackForOnboardingSource(source);

            if (!navStack.Any())
                throw new InvalidOperationException($"No nav stack data for Onboarding {typeof(T).Name} {source}");

            ProductOnboardingBundle bundle;
            // Bullseye data gets the derived bundle type. The variable keeps the base type, so the
            // navigation step below is the same for both.
            if (data is BullseyeThemedExperienceData bullseyeData)
            {
                bundle = new BullseyeOnboardingBundle(source, bullseyeData, senderType);
            }
            else
            {
                bundle = new ProductOnboardingBundle(source, data, senderType);
            }
            
            
            // Entries overwrite any existing bundle.Data value with the same key. A null
            // dictionary skips this step.
            if (dataForFlow != null)
            {
                foreach (var dataItem in dataForFlow)
                    bundle.Data[dataItem.Key] = dataItem.Value;
            }

            // Dequeue removes the first view model type from the bundle's queue, so the bundle
            // handed to that view model starts at the following entry.
            await _navigationService.Navigate<ProductOnboardingBundle>(bundle.ViewModels.Dequeue(), bundle);
        }

        /// <summary>
        /// Create view model instance request for the given onboarding experience
        /// </summary>
        public (MvxViewModelInstanceRequest instanceRequest, ProductOnboardingBundle bundle) CreateInstanceRequest<T>(
            ThemedExperienceNavigationSource source,
            Type senderType)
            where T : ThemedExperienceData, new()
        {
            var data = new T();
            var navStack = data.GetOnboardingViewModelStackForOnboardingSource(source);

            if (!navStack.Any())
                throw new InvalidOperationException($"No nav stack data for Onboarding {typeof(T).Name} {source}");

            ProductOnboardingBundle bundle;
            if (data is BullseyeThemedExperienceData bullseyeData)
            {
                bundle = new BullseyeOnboardingBundle(source, bullseyeData, senderType);
            }
            else
            {
                bundle = new ProductOnboardingBundle(source, data, senderType);
            }
            
            // This is the same dequeue as in StartOnboardingNavigation, but no extra flow data can
            // be added here.
            var viewModelType = bundle.ViewModels.Dequeue();
            var instanceRequest = new MvxViewModelInstanceRequest(viewModelType);

            return (instanceRequest, bundle);
        }
    }
}
