/*
 * Shows one of the user's baits as a details page. The shared user-gear details base class takes
 * the data and media services. This class supplies the title, the labelled rows for category,
 * length and notes, and an empty brand list.
 */
using System.Collections.Generic;
using System.Linq;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Gear.Tackle;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.ViewModels.Gear.Details
{
    public class BaitDetailsViewModel : BaseUserGearDetailsViewModel<UserBait, UserBaitDataService, AddBaitViewModel>
    {
        public BaitDetailsViewModel(UserBaitDataService dataService, MediaService mediaService) : base(dataService,
            mediaService)
        {
        }

        public override string Title => "Bait Details";

        /// <summary>
        /// The rows are rebuilt on each read. A missing bait gives null values, and the length
        /// joins the value and unit with a space.
        /// </summary>
        protected override Dictionary<string, string> GearAttributes => new Dictionary<string, string>()
        {
            {"Category:", UserGear?.Bait?.GearCategory?.Name},
            {"Length:", $"{UserGear?.Length} {UserGear?.UnitOfMeasurement}"},
            {"Notes:", UserGear?.Notes}
        };

        protected override IEnumerable<Brand> Brands => Enumerable.Empty<Brand>();
    }
}
