/*
 * Named gear type record that GearFamily links to through its GearType property.
 */
namespace PelraRio.Domain.Gear
{
    public class GearType : GearBase
    {
        public string Name { get; set; }
    }
}
