/*
 * Carries a chosen body of water back from a selector and hands the selector its inputs: whether
 * to list nearest waters or ones from the logbook, any preselected water, and a location to search
 * around.
 */
using MvvmCross.Plugin.Location;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.BodyOfWater
{
    public class BodyOfWaterSelection
    {

        public BodyOfWaterItemModel SelectedBodyOfWater { get; }

        public BodyOfWaterSelection(BodyOfWaterItemModel selectedBodyOfWater)
        {
            SelectedBodyOfWater = selectedBodyOfWater;
        }
    }

    public class BodyOfWaterSelectorParams
    {
        public enum SelectionModes { Nearest, FromLogbook }

        public SelectionModes SelectionMode { get; set; }
        public BodyOfWaterItemModel SelectedBodyOfWater { get; set; }
        public MvxGeoLocation SearchLocation { get; set; }
    }
}
