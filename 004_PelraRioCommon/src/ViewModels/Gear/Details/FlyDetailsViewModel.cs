/*
 * Details screen for a user's fly, with a fixed title. Its four attribute rows come from the
 * custom fly name, the fly's category, the hook size and the notes. No brands are passed to the
 * badges service when the fly is shared.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.Gear.Tackle;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross.Commands;
using System.Collections.Generic;
using System.Linq;


namespace PelraRio.Common.ViewModels.Gear.Details
{
    public class FlyDetailsViewModel : BaseUserGearDetailsViewModel<UserFly, UserFlyDataService, AddFlyViewModel>
    {
        public override string Title => "Fly Details";

        public FlyDetailsViewModel(UserFlyDataService dataService, MediaService mediaService) : base(dataService, mediaService)
        {
        }

        /// <summary>
        /// Null-conditional reads let a missing part, such as a fly with no category, put null in
        /// its row instead of throwing.
        /// </summary>
        protected override Dictionary<string, string> GearAttributes => new Dictionary<string, string>
        {
            { "Name:", UserGear?.CustomFly},
            { "Category:", UserGear?.Fly?.GearCategory?.Name },
            { "Hook Size:", UserGear?.Size },
            { "Notes:", UserGear?.Notes },
        };

        protected override IEnumerable<Brand> Brands => Enumerable.Empty<Brand>();
    }
}
