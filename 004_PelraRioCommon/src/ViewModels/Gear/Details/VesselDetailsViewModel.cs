/*
 * Builds the details screen for a saved vessel. The title comes from the catalogue vessel type,
 * and the screen also shows attribute rows, the brand and two statistics grids. Notes are never
 * shown. The user's own statistics come from the data service, looked up by RecordId. Shared
 * statistics take the base cells and add time and distance.
 */
#nullable enable

using System.Collections.Generic;
using System.Linq;
using PelraRio.Common.Extensions;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Media;
using PelraRio.Common.ViewModels.Gear.Vessels.Kayaks;
using PelraRio.Common.ViewModels.Profile.Stats;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.ViewModels.Gear.Details;

public class VesselDetailsViewModel : BaseUserGearDetailsViewModel<UserVessel,
    UserVesselDataService,
    AddKayakViewModel>
{
    /// <summary>
    /// With no Vessel loaded, the chain yields null and the title reads " Details".
    /// </summary>
    public override string Title => $"{UserGear?.Vessel?.Type.GetDescription()} Details";
    public override bool ShouldShowNotes => false;

    public VesselDetailsViewModel(UserVesselDataService dataService, MediaService mediaService) : base(dataService,
        mediaService)
    {
    }

    /// <summary>
    /// Brand, model and colour prefer the custom values through ??. The Paddles, PFD and Mods rows
    /// come only from user-entered fields.
    /// </summary>
    protected override Dictionary<string, string?> GearAttributes => new Dictionary<string, string?>()
    {
        {"Brand:", UserGear?.CustomBrand ?? UserGear?.Vessel?.Brand?.Name},
        {"Model:", UserGear?.CustomModel ?? UserGear?.Vessel?.Name},
        {"Brand Color:", UserGear?.CustomColor ?? UserGear?.GearItem?.ColorName},
        {"Year:", UserGear?.ModelYear.ToString()},
        {"HIN:", UserGear?.Hin},
        {"Paddles:", UserGear?.CustomPaddles},
        {"PFD:", UserGear?.CustomPfd},
        {"Mods:", UserGear?.Mods},
    };

    protected override IEnumerable<Brand> Brands => UserGear?.Vessel?.Brand.SafeYield();
    
    /// <summary>
    /// If the service call fails, this returns an empty array and no cells appear. Otherwise the
    /// payload is cast with "as UserVesselStatistics", and six cells are built in a fixed order,
    /// each with the value in DataNumberLabel.
    /// </summary>
    protected override DataCell[] LoadUserStatistics()
    {
        var serviceResult = UserGearDataService.Statistics(RecordId);
        if (serviceResult.Failure) return new DataCell[0];
        var stats = serviceResult.Payload as UserVesselStatistics;

        return new[]
        {
            new DataCell {DataNumberLabel = stats.Trips.ToString(), DescriptionLabel = "Trips"},
            new DataCell {DataNumberLabel = stats.Waypoints.ToString(), DescriptionLabel = "Waypoints"},
            new DataCell {DataNumberLabel = stats.Catches.ToString(), DescriptionLabel = "Total Catches"},
            new DataCell {DataNumberLabel = stats.Species.ToString(), DescriptionLabel = "Species Caught"},
            new DataCell {DataNumberLabel = stats.Time.ToString(), DescriptionLabel = "Time"},
            new DataCell {DataNumberLabel = stats.DistanceMiles.ToString(), DescriptionLabel = "Miles Traveled"}
        };
    }

    protected override DataCell[] LoadSharedStatistics()
    {
        // Copies the base cells into a list so more can be appended. Without SharedGearStatistics
        // only the base cells are returned. The distance caption here is "Distance", while the
        // user's own statistics use "Miles Traveled".
        var cells = new List<DataCell>(base.LoadSharedStatistics());
        if (!(SharedGearStatistics is null))
        {
            // Here the value is placed in DataNumberLabel and the caption in DescriptionLabel, the
            // same as LoadUserStatistics.
            cells.Add(new DataCell {DataNumberLabel = SharedGearStatistics.Time.ToString(), DescriptionLabel = "Time"});
            cells.Add(new DataCell
            {
                DataNumberLabel = SharedGearStatistics.DistanceMiles.ToString(), DescriptionLabel = "Distance"
            });
        }
        return cells.ToArray();
    }
}
