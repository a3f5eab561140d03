/*
 * Lure gear family marked browsable; its second constructor converts a GearFamily by copying its
 * fields.
 */
using JalvoTro.Shared;

namespace PelraRio.Domain.Gear
{
    public class Lure : GearFamily, IBrowsableGearProduct
    {
        public Lure()
        { }

        public Lure(GearFamily gearFamily) : base(gearFamily)
        { }
    }
}
