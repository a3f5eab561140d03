/*
 * Wraps one GearType value as a list item; the value is set at construction and has no other
 * state.
 */
using PelraRio.Common.Models.Enums;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class AddGearItemViewModel: MvxViewModel
    {
        public GearType GearType { get; private set; }

        public AddGearItemViewModel(GearType gearType)
        {
            GearType = gearType;
        }
    }
}
