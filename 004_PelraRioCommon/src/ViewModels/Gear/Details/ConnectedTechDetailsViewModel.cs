/*
 * Details screen for a user's connected device. Its attribute rows show the device family's name
 * as the type and the gear's display name. Sharing is hidden, no brands go to the badges service,
 * and edit and delete complete without doing anything.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services.Data;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace PelraRio.Common.ViewModels.Gear.Details
{
    public class ConnectedTechDetailsViewModel : BaseUserGearDetailsViewModel<UserConnectedTech, UserConnectedTechDataService, AddConnectedTechViewModel>
    {
        public ConnectedTechDetailsViewModel(UserConnectedTechDataService dataService, MediaService mediaService) : base(dataService, mediaService)
        {
        }

        public override string Title => "Connected Device Details";
        protected override bool HideShareButton => true;

        /// <summary>
        /// A new dictionary is built on each read, so it always reflects the current UserGear.
        /// </summary>
        protected override Dictionary<string, string> GearAttributes => new Dictionary<string, string>
        {
            { "Type", UserGear.GearFamily.Name},
            { "Name", UserGear.GetDisplayName(false)}
        };

        protected override IEnumerable<Brand> Brands => Enumerable.Empty<Brand>();

        /// <summary>
        /// Returning a completed task makes EditCommand and DeleteCommand finish at once, with no
        /// navigation or prompt.
        /// </summary>
        protected override Task OnEditCommand()
        {
            return Task.CompletedTask;
        }

        protected override Task PromptDelete()
        {
            return Task.CompletedTask;
        }
    }
}
