/*
 * Category header holding a name and an observable copy of the tackle items under it. Its palette
 * is read from the IoC container on each access.
 */
using System.Collections.Generic;
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class UserGearTackleCategoryItemViewModel: MvxViewModel
    {
        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;
        public string CategoryName { get; private set; }
        public MvxObservableCollection<UserGearTackleItemViewModel> Items { get; private set; }

        public UserGearTackleCategoryItemViewModel(string categoryName, IEnumerable<UserGearTackleItemViewModel> items)
        {
            CategoryName = categoryName;
            Items = new MvxObservableCollection<UserGearTackleItemViewModel>(items);
        }

        /// <summary>
        /// Raising both names makes bound views fetch the current palette and the item list again,
        /// so a palette switch reaches the rows as well. The collection itself is not rebuilt.
        /// </summary>
        internal void AppPaletteChanged()
        {
            RaisePropertyChanged(nameof(ColorPalette));
            RaisePropertyChanged(nameof(Items));
        }
    }
}
