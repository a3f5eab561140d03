/*
 * Pairs a version string with a site URL. Id is nullable, so it may be unset.
 */
namespace JalvoTro.Web.Api.Models.AppVersion
{
    public class WhatsNewModel
    {
        public int? Id { get; set; }
        public string Version { get; set; }
        public string SiteUrl { get; set; }
    }
}
