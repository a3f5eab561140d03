/*
 * Grid cell showing one statistic as a number label above a description label, each raising a
 * property change when set.
 */
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross;
using MvvmCross.ViewModels;
using PelraRio.Common.Style;

namespace PelraRio.Common.ViewModels.Profile.Stats
{
    public class DataCell : MvxViewModel, IMixedGridItemViewModel
    {
        private string _dataNumberLabel;
        private string _descriptionLabel;
        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;
        public string DataNumberLabel
        {
            get => _dataNumberLabel;
            set
            {
                SetProperty(ref _dataNumberLabel, value);
            }
        }
        public string DescriptionLabel
        {
            get => _descriptionLabel;
            set
            {
                SetProperty(ref _descriptionLabel, value);
            }
        }
        /// <summary>
        /// Fixed at false, so this cell always takes a single column, unlike the graph cells, which
        /// return true.
        /// </summary>
        public bool DoubleWide => false;
    }
}
