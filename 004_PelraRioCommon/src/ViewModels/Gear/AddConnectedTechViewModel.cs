/*
 * Concrete add-gear form for UserConnectedTech that keeps all base behaviour and supplies the
 * three abstract members as fixed values.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Navigation.Bundles;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.Services;
using PelraRio.Common.Services.Device;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Photos;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Nito.AsyncEx;
using Plugin.Permissions.Abstractions;
using PelraRio.Common.Style;
using PelraRio.Common.Models.Interaction;



namespace PelraRio.Common.ViewModels.Gear
{
    public class AddConnectedTechViewModel : AddGearBaseViewModel<UserConnectedTech>
    {
        /// <summary>
        /// Always reports the required fields as missing.
        /// </summary>
        protected override bool RequiredFieldsArePopulated => false;

        /// <summary>
        /// An empty URL makes LoadAnglrImage skip the download and set ImageData to null unless a
        /// user photo is set.
        /// </summary>
        protected override string AnglrImageForGear => string.Empty;

        /// <summary>
        /// While this is null, passing an id to Prepare makes ViewAppeared raise the load-error
        /// prompt.
        /// </summary>
        protected override UserConnectedTech ExistingGear { get; set; }
    }
}
