using MvvmCross.ViewModels;
using PelraRio.Common.Models.Mapping.Tools;

namespace LorveNex.Droid.ViewModels.ViewPagerFragmentViewModels.Mapping
{
    /// <summary>
    /// The view model of one legend page: the legend of one map layer.
    /// </summary>
    public class LegendFragmentViewModel : MvxViewModel
    {
        public LegendFragmentViewModel(LegendForLayer legend)
        {
            Legend = legend;
        }

        public LegendForLayer Legend { get; }
    }
}
