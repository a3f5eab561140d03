/*
 * A user's connected tech item, named by its custom model when set and otherwise by its gear
 * family; includeBrand is not used.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Domain.UserGear
{
    public class UserConnectedTech : UserGear
    {
        public override GearType GearType => GearType.ConnectedTech;

        public string CustomModel { get; set; }

        public override string GetDisplayName(bool includeBrand = false)
        {
            if (!string.IsNullOrWhiteSpace(CustomModel)) return CustomModel;

            return GearFamily.GetDisplayName();
        }
    }
}
