namespace JalvoTro.Web.Api.Models.UserGear
{
    /// <summary>
    /// A rig of the user: rod, reel and line, each given by the server id of that user gear.
    /// </summary>
    public class UserRigModel : BaseModelSupportsSync<long>
    {
        public string UserId { get; set; }

        public string Name { get; set; }

        public string ImageUrl { get; set; }

        public string Notes { get; set; }

        public long? UserRodId { get; set; }

        public long? UserReelId { get; set; }

        public long? UserLineId { get; set; }
    }
}
