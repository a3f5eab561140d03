/*
 * Builds the details screen for one saved fishing line from the loaded UserGear. It supplies a
 * title, a table of labelled attributes and the brand list. When the user comes back from the edit
 * screen it saves the line first and then hands over to the base class.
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
    public class LineDetailsViewModel : BaseUserGearDetailsViewModel<UserLine, UserLineDataService,
        AddLineViewModel>
    {
        public override string Title => "Line Details";

        /// <summary>
        /// The dictionary is rebuilt on every read. A custom brand or name typed by the user wins
        /// over the catalogue Line's value through ??. A missing link anywhere in a chain leaves
        /// that label with a null value.
        /// </summary>
        protected override Dictionary<string, string?> GearAttributes =>
            new Dictionary<string, string?>
            {
                {"Category:", UserGear?.Line?.GearCategory?.Name},
                {"Brand:", UserGear?.CustomBrand ?? UserGear?.Line?.Brand?.Name},
                {"Name:", UserGear?.CustomLine ?? UserGear?.Line?.Name},
                {"Color:", UserGear?.Color?.Name},
                {"Line Test:", UserGear?.LineTest},
                {"Notes:", UserGear?.Notes}
            };

        /// <summary>
        /// If UserGear or its Line is null, the ?. chain short-circuits and the property returns
        /// null without calling SafeYield.
        /// </summary>
        protected override IEnumerable<Brand> Brands => UserGear?.Line?.Brand.SafeYield();

        public LineDetailsViewModel(UserLineDataService dataService, MediaService mediaService)
            : base(dataService, mediaService)
        {
        }

        protected override void OnReturnFromEdit()
        {
            // The save comes before base.OnReturnFromEdit, and a failed save only shows a message,
            // so the base handling still runs.
            var serviceResult = UserGearDataService.SaveUserLine(UserGear);
            if (serviceResult.Failure) InvokeShowMessage("Error", "Unexpected error saving your Line changes");
            base.OnReturnFromEdit();
        }
    }
}
