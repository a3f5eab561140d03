/*
 * Bait gear family; its second constructor turns a plain GearFamily into a Bait by copying its
 * fields.
 */
namespace PelraRio.Domain.Gear
{
    public class Bait : GearFamily
    {
        public Bait()
        { }

        public Bait(GearFamily gearFamily) : base(gearFamily)
        { }
    }
}
