/*
 * Builds the details screen for a saved lure from the loaded UserGear. It supplies a title,
 * labelled attributes, the brand list and a purchase link taken from the catalogue lure. Unlike
 * the line, reel and rod screens, it does not override OnReturnFromEdit, so returning from the
 * edit screen saves nothing here.
 */
#nullable enable
using System.Collections.Generic;
using PelraRio.Common.Extensions;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Gear.Tackle;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.ViewModels.Gear.Details
{
    public class LureDetailsViewModel : BaseUserGearDetailsViewModel<UserLure, UserLureDataService,
        AddLureViewModel>
    {
        public override string Title => "Lure Details";

        public LureDetailsViewModel(UserLureDataService dataService, MediaService mediaService) : base(dataService,
            mediaService)
        {
        }

        /// <summary>
        /// This is null when no catalogue Lure is attached, so only catalogue lures offer a
        /// purchase link.
        /// </summary>
        protected override string? PurchaseUrl => UserGear?.Lure?.ShopUrl;

        /// <summary>
        /// Custom values win over catalogue ones through ??. In the Size row, string concatenation
        /// treats null as empty: Size 3 with SizeUnit "in" reads "3 in", and with no UserGear the
        /// row is a single space, not null.
        /// </summary>
        protected override Dictionary<string, string?> GearAttributes =>
            new Dictionary<string, string?>
            {
                {"Category:", UserGear?.Lure?.GearCategory?.Name},
                {"Brand:", UserGear?.CustomBrand ?? UserGear?.Lure?.Brand?.Name},
                {"Name:", UserGear?.CustomLure ?? UserGear?.Lure?.Name},
                {"Brand Color:", UserGear?.CustomColorName ?? UserGear?.GearItem?.ColorName},
                {"Primary Color:", UserGear?.PrimaryColor?.Name},
                {"Secondary Color:", UserGear?.SecondaryColor?.Name},
                {"Size:", UserGear?.Size + " " + UserGear?.SizeUnit},
                {"Notes:", UserGear?.Notes}
            };

        protected override IEnumerable<Brand> Brands => UserGear?.Lure?.Brand.SafeYield();
    }
}
