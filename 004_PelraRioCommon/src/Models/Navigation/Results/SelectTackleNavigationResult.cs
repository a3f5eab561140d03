using System;
using PelraRio.Common.Models.Enums;

namespace PelraRio.Common.Models.Navigation.Results
{
    /// <summary>
    /// Pass by the <see cref="SelectTackleViewModel"/> to let the caller know what
    /// specific tackle was selected
    /// </summary>
    public class SelectTackleNavigationResult
    {
        /// <summary>
        /// The <see cref="GearType"/> for the chosen gear
        /// </summary>
        public GearType SelectedGearType { get; private set; }

        /// <summary>
        /// <see cref="UserGear.Id"/> for the selected gear
        /// </summary>
        public long SelectedUserTackleId { get; private set; }

        /// <summary>
        /// <see cref="UserGear.DisplayName"/> for the selected gear
        /// </summary>
        public string DisplayName { get; private set; }

        /// <param name="selectedUserTackleId"></param>
        /// <param name="selectedGearType">Please don't use <see cref="GearType.RodCombos"/> here, thank you.</param>
        /// <param name="displayName"></param>
        public SelectTackleNavigationResult(long selectedUserTackleId, GearType selectedGearType, string displayName)
        {
            SelectedUserTackleId = selectedUserTackleId;
            // The id is already assigned before this check, but a throw here means the caller
            // never receives the object.
            if (selectedGearType == GearType.RodCombos)
                throw new ArgumentException("Cannot user GearType.RodCombos as gearType for a tackle navigation result -- use literally any other value on that enum");
            // RodCombos is rejected because rod combos are returned through
            // SelectRodComboNavigationResult instead.
            SelectedGearType = selectedGearType;
            DisplayName = displayName;
        }
    }
}
