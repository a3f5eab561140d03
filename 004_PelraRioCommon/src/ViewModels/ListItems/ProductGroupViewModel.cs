/*
 * Groups product item view models under one GearType. The constructor copies the given sequence
 * into an observable collection, so a bound list can follow later changes to Items.
 */
using System.Collections.Generic;
using PelraRio.Domain.Gear;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class ProductGroupViewModel
    {
        public GearType GearType { get; private set; }

        public MvxObservableCollection<ProductItemViewModel> Items { get; private set; }

        public ProductGroupViewModel(GearType gearType, IEnumerable<ProductItemViewModel> items)
        {
            GearType = gearType;
            Items = new MvxObservableCollection<ProductItemViewModel>(items);
        }
    }
}
