/*
 * Vessel gear family with a VesselType that defaults to Kayak. Converting from a GearFamily copies
 * the shared fields but leaves Type at Kayak.
 */
using JalvoTro.Shared;
using JalvoTro.Shared.Enums;

namespace PelraRio.Domain.Gear
{
    public class Vessel : GearFamily, IBrowsableGearProduct
    {
        public VesselType Type { get; set; } = VesselType.Kayak;
        public Vessel()
        { }

        public Vessel(GearFamily gearFamily) : base(gearFamily)
        { }
    }    
}
