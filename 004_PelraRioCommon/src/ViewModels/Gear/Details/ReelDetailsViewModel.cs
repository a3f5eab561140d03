/*
 * Builds the details screen for a saved reel from the loaded UserGear. Category, brand and name
 * come from the reel's GearFamily unless the user entered custom values. When the user returns
 * from the edit screen, it saves the reel before running the base handling, and reports a failed
 * save with a message.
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
    public class ReelDetailsViewModel : BaseUserGearDetailsViewModel<UserReel, UserReelDataService,
        AddReelViewModel>
    {
        public override string Title => "Reel Details";

        /// <summary>
        /// Custom brand and reel names win over GearFamily values through ??. The Gear Ratio row is
        /// concatenated, so a ratio of 5.2 reads "5.2 : 1", and a null ratio still reads " : 1".
        /// </summary>
        protected override Dictionary<string, string?> GearAttributes =>
            new Dictionary<string, string?>
            {
                {"Category:", UserGear?.GearFamily?.GearCategory?.Name},
                {"Brand:", UserGear?.CustomBrand ?? UserGear?.GearFamily?.Brand?.Name},
                {"Name:", UserGear?.CustomReel ?? UserGear?.GearFamily?.Name},
                {"Model Number:", UserGear?.ModelNumber},
                {"Gear Ratio:", UserGear?.GearRatio + " : 1"},
                {"Notes:", UserGear?.Notes}
            };

        /// <summary>
        /// A null UserGear or GearFamily short-circuits the chain, and the property returns null.
        /// </summary>
        protected override IEnumerable<Brand> Brands => UserGear?.GearFamily?.Brand.SafeYield();

        public ReelDetailsViewModel(UserReelDataService dataService, MediaService mediaService)
            : base(dataService, mediaService)
        {
        }

        protected override void OnReturnFromEdit()
        {
            // A failed save only shows an error. base.OnReturnFromEdit still runs afterwards.
            var serviceResult = UserGearDataService.SaveUserReel(UserGear);
            if (serviceResult.Failure) InvokeShowMessage("Error", "Unexpected error saving your Reel changes");
            base.OnReturnFromEdit();
        }
    }
}
