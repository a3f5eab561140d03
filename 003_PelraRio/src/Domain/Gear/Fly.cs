/*
 * Fly gear family; its second constructor turns a plain GearFamily into a Fly by copying its
 * fields.
 */
namespace PelraRio.Domain.Gear
{
    public class Fly : GearFamily
    {
        public Fly()
        { }

        public Fly(GearFamily gearFamily) : base(gearFamily)
        { }
    }
}
