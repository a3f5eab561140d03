/*
 * Rods plus the lookups matching their ManufacturerId, TypeId, PowerId, ActionId and
 * ConnectedDeviceTypeId, all in one payload.
 */
namespace JalvoTro.Web.Api.Models.Gear.LegacyWeb
{
    public class InitialRodModel
    {
        public RodModel[] Rods { get; set; }

        public ManufacturerModel[] Manufacturers { get; set; }

        public RodTypeModel[] Types { get; set; }

        public RodPowerModel[] Powers { get; set; }

        public RodActionModel[] Actions { get; set; }

        public ConnectedDeviceTypeModel[] ConnectedDeviceTypes { get; set; }
    }
}
