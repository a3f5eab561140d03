/*
 * Base for selectable map options gated by subscription, exposing selection and availability as
 * bindable properties.
 */
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode.ListItems.MapLayers
{
    public class MapFeatureItemViewModel : MvxViewModel
    {
        #region private properties
        private bool _featureIsAvailable;
        private bool _isSelected;
        #endregion

        public bool RequiresSubscription { get; private set; }

        public string Name { get; private set; }

        public MapFeatureItemViewModel(bool isSelected, bool requiresSubscription, bool userIsSubscribed, string name)
        {
            IsSelected = isSelected;
            RequiresSubscription = requiresSubscription;
            // Free features are always available; paid ones only for subscribers. For example,
            // requiresSubscription true and userIsSubscribed false gives false.
            FeatureIsAvailable = !RequiresSubscription || userIsSubscribed;
            Name = name;
        }

        public bool FeatureIsAvailable
        {
            get => _featureIsAvailable;
            // SetProperty raises a change notification only when the value actually differs.
            set => SetProperty(ref _featureIsAvailable, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
