/*
 * Reel gear family marked browsable; its second constructor converts a GearFamily by copying its
 * fields.
 */
using JalvoTro.Shared;

namespace PelraRio.Domain.Gear
{
    public class Reel : GearFamily, IBrowsableGearProduct
    {
        public Reel()
        { }

        public Reel(GearFamily gearFamily) : base(gearFamily)
        { }
    }
}
