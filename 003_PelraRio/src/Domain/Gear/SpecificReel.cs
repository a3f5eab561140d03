/*
 * A Reel tied to one catalog GearItem. ModelNumber returns the item's UPC. GearRatio parses
 * "Reel.GearRatio" and gives null when that property is missing or not numeric.
 */
namespace PelraRio.Domain.Gear
{
    public class SpecificReel : Reel
    {
        public GearItem GearItem { get; }
        public string ModelNumber => GearItem.Upc;

        public decimal? GearRatio {
            get => GearItem.Properties.PropValAsDecimal("Reel.GearRatio");
        }

        public SpecificReel(GearFamily gearFamily, GearItem gearItem) : base(gearFamily)
        { GearItem =  gearItem; }
    }
}
