/*
 * Rod gear families together with their brands in one payload.
 */
namespace JalvoTro.Web.Api.Models.Gear
{
    public class InitialRodModel
    {
        public GearFamilyModel[] Rods { get; set; }
        public BrandModel[] Brands { get; set; }
    }
}
