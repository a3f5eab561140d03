/*
 * Records the user gear in use as a flat list of id and type-name references, finding each kind by
 * matching the type name to a gear class name.
 */
using System.Collections.Generic;
using System.Linq;

namespace PelraRio.Domain.UserGear
{
    public class GearSnapshot
    {
        List<UserGearReference> _allGear = new List<UserGearReference>();
        public List<UserGearReference> AllGear
        {
            get => _allGear;
            // A null assignment becomes an empty list, so the lookups below never see a null list.
            set => _allGear = value ?? new List<UserGearReference>();
        }

        /// <summary>
        /// Returns the first match or null; only connected tech may have several.
        /// </summary>
        public UserGearReference UserRigReference => _allGear.FirstOrDefault(g => g.Type == nameof(UserRig));
        public UserGearReference UserBaitReference => _allGear.FirstOrDefault(g => g.Type == nameof(UserBait));
        public UserGearReference UserLureReference => _allGear.FirstOrDefault(g => g.Type == nameof(UserLure));
        public UserGearReference UserFlyReference => _allGear.FirstOrDefault(g => g.Type == nameof(UserFly));
        public UserGearReference UserVesselReference => _allGear.FirstOrDefault(g => g.Type == nameof(UserVessel));
        public IEnumerable<UserGearReference> ConnectedTechReferences =>
            _allGear.Where(g => g.Type == nameof(UserConnectedTech));
    }
}
