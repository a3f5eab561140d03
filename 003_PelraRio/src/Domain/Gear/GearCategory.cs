/*
 * Named gear category; GearFamily.GetDescription returns this Name.
 */
namespace PelraRio.Domain.Gear
{
    public class GearCategory : GearBase
    {
        public string Name { get; set; }
    }
}
