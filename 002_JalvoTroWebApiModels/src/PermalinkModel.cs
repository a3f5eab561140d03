/*
 * Describes a shareable link: the page kind and entity it points to, its owner, whether it is
 * public, where it was shared, and its URL.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class PermalinkModel
    {
        [Key]
        public virtual Guid Id { get; set; }
        [Editable(false)]
        public virtual SharedPageTypeModel SharedPageType { get; set; }
        [Editable(false)]
        public long SharedEntityId { get; set; }
        [Editable(false)]
        public string UserId { get; set; }
        [Editable(false)]
        public Guid SyncId { get; set; }
        [Editable(false)]
        public bool IsPublic { get; set; }
        /// <summary>
        /// ShareTargetType and ShareTargetId record where the link was shared, while SharedPageType
        /// and SharedEntityId record what it shows.
        /// </summary>
        [Editable(false)]
        public ShareTargetTypeModel ShareTargetType { get; set; }
        [Editable(false)]
        public Guid ShareTargetId { get; set; }
        [Editable(false)]
        public string Url { get; set; }
    }
}
