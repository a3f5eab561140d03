/*
 * Gear categories. The last three carry display descriptions that differ from their identifiers.
 */
namespace PelraRio.Common.Models.Enums
{
    public enum GearType
    {
        Lures,
        Baits,
        Flies,
        [EnumDescription("Rod Combos")]
        RodCombos,
        [EnumDescription("Kayaks")]
        Kayak,
        [EnumDescription("Virtual Rod")]
        VirtualRod,
    }
}
