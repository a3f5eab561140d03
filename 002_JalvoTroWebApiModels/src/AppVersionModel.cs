/*
 * Read shape of an app version marks name and number not editable, while the update form carries
 * only an editable version number.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class AppVersionModel
    {
        [Editable(false)]
        public string Name { get; set; }

        [Editable(false)]
        public string VersionNumber { get; set; }
    }

    public class AppVersionModelForUpdate
    {
        [Editable(true)]
        public string VersionNumber { get; set; }
    }
}
