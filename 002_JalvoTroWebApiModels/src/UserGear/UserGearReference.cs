namespace JalvoTro.Web.Api.Models.UserGear
{
    /// <summary>
    /// Points to one piece of user gear by its server id; Type is the gear type name ("UserRig", "Lure", ...).
    /// </summary>
    public class UserGearReference
    {
        public long Id { get; set; }

        public string Type { get; set; }
    }
}
