/*
 * Lookup row naming a share target type, as used by PermalinkModel.ShareTargetType.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class ShareTargetTypeModel
    {
        [Key]
        public long Id { get; set; }
        [Editable(false)]
        public string Type { get; set; }
    }
}
