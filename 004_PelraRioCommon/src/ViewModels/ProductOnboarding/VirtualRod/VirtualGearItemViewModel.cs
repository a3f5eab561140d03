/*
 * Wraps one gear item, either a Combo or a SpecificRod, with a display name, model number and a
 * bindable selection flag for a selection list. The constructor rejects null and every other gear
 * type, so the Rod property can normally resolve a rod from the stored Gear.
 */
using System;
using PelraRio.Common.Services;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using PelraRio.Domain.Gear;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod
{
    public class VirtualGearItemViewModel : MvxViewModel
    {
        private bool _isSelected;
        #region Properties

        public GearBase Gear { get; }
        /// <summary>
        /// For a Combo this returns its Rod; for a SpecificRod it returns the gear itself. If
        /// neither cast yields a rod, reading it throws NotImplementedException.
        /// </summary>
        public SpecificRod Rod => (Gear as Combo)?.Rod ?? 
                                  (Gear as SpecificRod) ?? 
                                  throw new NotImplementedException($"Invalid gear type for VirtualGearItemViewModel ({Gear.GetType()}");
        public string Name { get; }
        public string ModelNumber { get; }
        #endregion // Properties

        #region Constructors

        public VirtualGearItemViewModel(GearBase gear, string name, string modelNumber)
        {
            if (gear == null)
            {
                throw new ArgumentNullException(nameof(gear));
            }
            
            if (!(gear is Combo) && !(gear is SpecificRod))
            {
                throw new ArgumentException($"Invalid gear type {gear.GetType()}", nameof(gear));
            }

            Gear = gear;
            Name = name;
            ModelNumber = modelNumber;
        }

        public bool IsSelected
        {
            get => _isSelected;
            // MvvmCross SetProperty stores the value and raises a property change only when it
            // differs from the current value.
            set => SetProperty(ref _isSelected, value);
        }

        #endregion // Constructors
    }
}
