/*
 * Named color with a Hex string, used as a gear item's primary or secondary color.
 */
namespace PelraRio.Domain.Gear
{
    public class Color : GearBase
    {
        public string Name { get; set; }
        public string Hex { get; set; }
    }
}
