/*
 * Rod gear family marked browsable; its second constructor converts a GearFamily by copying its
 * fields.
 */
using JalvoTro.Shared;

namespace PelraRio.Domain.Gear
{
    public class Rod : GearFamily, IBrowsableGearProduct
    {
        public Rod()
        { }

        public Rod(GearFamily gearFamily) : base(gearFamily)
        { }
    }
}
