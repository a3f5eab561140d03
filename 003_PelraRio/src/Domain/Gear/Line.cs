/*
 * Line gear family marked browsable; its second constructor converts a GearFamily by copying its
 * fields.
 */
using JalvoTro.Shared;

namespace PelraRio.Domain.Gear
{
    public class Line : GearFamily, IBrowsableGearProduct
    {
        public Line()
        { }

        public Line(GearFamily gearFamily) : base(gearFamily)
        { }
    }
}
