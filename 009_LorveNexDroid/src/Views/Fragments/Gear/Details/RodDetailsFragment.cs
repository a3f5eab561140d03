/*
 * Declares the rod, reel, line and connected-tech detail screens as empty subclasses of
 * BaseGearDetailsFragment. Each one only picks its detail view model, user gear type, data service
 * and add view model, so all of its behaviour comes from the base.
 */
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.ViewModels.Gear;
using PelraRio.Common.ViewModels.Gear.Details;
using PelraRio.Common.ViewModels.Gear.RodCombos;
using PelraRio.Domain.UserGear;

namespace LorveNex.Droid.Views.Fragments.Gear.Details
{
    public class RodDetailsFragment : BaseGearDetailsFragment<RodDetailsViewModel, UserRod, UserRodDataService, AddRodViewModel>
    { }

    public class ReelDetailsFragment : BaseGearDetailsFragment<ReelDetailsViewModel, UserReel, UserReelDataService, AddReelViewModel>
    { }

    public class LineDetailsFragment : BaseGearDetailsFragment<LineDetailsViewModel, UserLine, UserLineDataService, AddLineViewModel>
    { }

    public class ConnectedTechDetailsFragment : BaseGearDetailsFragment<ConnectedTechDetailsViewModel, UserConnectedTech, UserConnectedTechDataService, AddConnectedTechViewModel>
    { }
}
