/*
 * Three small holders. StartTripResult has a settable Started flag. The other two each keep the
 * single view model passed to their constructor, a StartTripViewModel or a UserKayakItemViewModel,
 * and none of the three raise change notifications.
 */
namespace PelraRio.Common.ViewModels.FishMode.StartTrip
{
    public class StartTripResult
    {
        public bool Started { get; set; }
    }

    public class WaterGageSelectionViewModel
    {
        public StartTripViewModel StartTripViewModel { get; set; }

        public WaterGageSelectionViewModel(StartTripViewModel startTripViewModel)
        {
            StartTripViewModel = startTripViewModel;
        }
    }

    public class KayakSelectionViewModel
    {
        public ViewModels.ListItems.UserKayakItemViewModel UserKayakItemViewModel { get; set; }

        public KayakSelectionViewModel(ViewModels.ListItems.UserKayakItemViewModel userKayakItemViewModel)
        {
            UserKayakItemViewModel = userKayakItemViewModel;
        }
    }
}
