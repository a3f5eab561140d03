/*
 * Builds the details screen for a saved rod from the loaded UserGear. It supplies labelled
 * attributes, the brand and a title. Notes that are blank or equal to the default note are hidden.
 * When the user returns from the edit screen, it saves the rod and reports a failed save before
 * running the base handling.
 */
#nullable enable
using System.Collections.Generic;
using PelraRio.Common.Extensions;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.ViewModels.Gear.Details
{
    public class RodDetailsViewModel : BaseUserGearDetailsViewModel<UserRod, UserRodDataService,
        AddRodViewModel>
    {
        public override string Title => "Rod Details";

        /// <summary>
        /// Custom brand and rod names win over catalogue values through ??. Power and Action are
        /// shown through GetDescription, and length through GetLengthDisplayText, and each becomes
        /// null when UserGear, or Power or Action, is null.
        /// </summary>
        protected override Dictionary<string, string?> GearAttributes =>
            new Dictionary<string, string?>
            {
                {"Category:", UserGear?.Rod?.GearCategory?.Name},
                {"Brand:", UserGear?.CustomBrand ?? UserGear?.Rod?.Brand?.Name},
                {"Name:", UserGear?.CustomRod ?? UserGear?.Rod?.Name},
                {"Power:", UserGear?.Power?.GetDescription()},
                {"Action:", UserGear?.Action?.GetDescription()},
                {"Length:", UserGear?.GetLengthDisplayText()},
                {"Notes:", UserGear?.Notes}
            };

        /// <summary>
        /// A note equal to DefaultNote counts as empty, so placeholder text does not show as a real
        /// note.
        /// </summary>
        public override bool ShouldShowNotes => !string.IsNullOrWhiteSpace(Notes) && Notes != DefaultNote;

        /// <summary>
        /// A null UserGear or Rod short-circuits the chain, and the property returns null.
        /// </summary>
        protected override IEnumerable<Brand> Brands => UserGear?.Rod?.Brand.SafeYield();

        public RodDetailsViewModel(UserRodDataService dataService, MediaService mediaService)
            : base(dataService, mediaService)
        {
        }

        protected override void OnReturnFromEdit()
        {
            // The save runs before base.OnReturnFromEdit. A failure shows an error but does not
            // stop the base handling.
            var serviceResult = UserGearDataService.SaveUserRod(UserGear);
            if (serviceResult.Failure) InvokeShowMessage("Error", "Unexpected error saving your Rod changes");
            base.OnReturnFromEdit();
        }
    }
}
