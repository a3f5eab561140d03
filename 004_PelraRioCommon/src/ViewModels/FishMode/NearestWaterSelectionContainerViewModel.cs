
/*
 * Declares an empty view model that adds no members to ViewModelBase.
 */
namespace PelraRio.Common.ViewModels.FishMode
{
    public class NearestWaterSelectionContainerViewModel : ViewModelBase
    {
        public NearestWaterSelectionContainerViewModel()
        { }
    }
}
