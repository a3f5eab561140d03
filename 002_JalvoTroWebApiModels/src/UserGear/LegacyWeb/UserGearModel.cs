namespace JalvoTro.Web.Api.Models.UserGear.LegacyWeb
{
    /// <summary>
    /// Base of the legacy web user gear entries: the catalogue gear the entry is for.
    /// </summary>
    public class UserGearModel : BaseModelSupportsSync<long>
    {
        public long GearId { get; set; }
    }
}
