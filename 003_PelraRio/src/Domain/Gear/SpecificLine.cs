/*
 * A Line tied to one catalog GearItem and one Color. LineTest reads the item's "Line.Test"
 * property as raw text: it gives null when the key is missing, and throws if GearItem or its
 * Properties are null.
 */
namespace PelraRio.Domain.Gear
{
    public class SpecificLine : Line
    {
        public GearItem GearItem { get; }
        public Color Color { get; }

        public string LineTest
        {
            get => GearItem.Properties.PropVal("Line.Test");
        }

        public SpecificLine(GearFamily gearFamily, GearItem gearItem, Color color) : base(gearFamily)
        {
            GearItem = gearItem;
            Color = color;
        }
    }
}
