/*
 * Contract for browsable catalog products. GearFamily already supplies every member, so the
 * subclasses implement it with no extra code.
 */
namespace PelraRio.Domain.Gear
{
    public interface IBrowsableGearProduct
    {
        int Id { get; set; }

        string GetDisplayName();

        string GetDescription();

        string GetImageName();

        string GetPurchaseUrl();

        string GetBrandName();

        long GetBrandId();
    }
}
