/*
 * Badge checks driven by app events. Saving catches and gear changes and starting trips pass an
 * optional gear snapshot, while ending, editing and sharing pass optional brands.
 * TriggerAllBadgeChecks takes brands and a publish flag that defaults to false.
 */
using System.Collections.Generic;
using PelraRio.Domain;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.ServiceDefinition
{
    public interface IBadgesService
    {
        void CatchSaved( GearSnapshot gearSnapshot = null);
        void GearChangeSaved( GearSnapshot gearSnapshot = null );
        void TripStarted( GearSnapshot gearSnapshot = null );
        void TripEnded( IEnumerable<Brand> brands = null );
        void TripEdited( IEnumerable<Brand> brands = null );
        void GearShared( IEnumerable<Brand> brands = null );
        void WaypointShared( IEnumerable<Brand> brands = null );
        void CatchShared( IEnumerable<Brand> brands = null );
        void TripShared( IEnumerable<Brand> brands = null );

        void TriggerAllBadgeChecks( IEnumerable<Brand> brands = null, bool publish = false );
    }
}
