/*
 * A GearItem that bundles one specific line, reel and rod. The constructor copies the base item's
 * fields and then stores the three parts, which cannot be replaced afterwards.
 */
namespace PelraRio.Domain.Gear
{
    public class Combo : GearItem
    {
        public SpecificLine Line { get; }
        public SpecificReel Reel { get; }
        public SpecificRod Rod { get; }

        public Combo(GearItem gearItem, SpecificLine line, SpecificReel reel, SpecificRod rod) : base(gearItem)
        {
            Line = line;
            Reel = reel;
            Rod = rod;
        }
    }
}
