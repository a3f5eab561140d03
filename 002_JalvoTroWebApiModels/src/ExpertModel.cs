/*
 * Shapes for an expert profile: the full model nests its expert type object and a collection of
 * links, while the create form takes a plain type id and no links. Both cap company name at 50 and
 * bio at 500 characters and require a user id and last-updated time. Members are virtual, so a
 * subclass may override them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class ExpertModel
    {        
        [Key]
        [Editable(false)]
        public virtual int Id { get; set; }

        [Editable(false)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public virtual string UserId { get; set; }        

        /// <summary>
        /// Range(1, 5) sits on the type's Id, as on the int ExpertTypeId of the create form.
        /// </summary>
        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public virtual ExpertTypeModel ExpertType { get; set; }

        /// <summary>
        /// MaxLength passes null, so CompanyName may be left out; a 51-character name fails with
        /// the 000.005 message.
        /// </summary>
        [Editable(true)]
        [MaxLength(50, ErrorMessage = "000.005|The value is too long for this field")]
        public virtual string CompanyName { get; set; }

        [Editable(true)]
        [MaxLength(500, ErrorMessage = "000.005|The value is too long for this field")]
        public virtual string Bio { get; set; }

        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public virtual DateTimeOffset LastUpdated { get; set; }

        [Editable(true)]
        public virtual DateTimeOffset? Deleted { get; set; }

        /// <summary>
        /// Links holds ExpertLinkModel items and is marked not editable.
        /// </summary>
        [Editable(false)]
        public ICollection<ExpertLinkModel> Links { get; set; }
    }

    public class ExpertModelForCreate
    {
        [Editable(false)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public virtual string UserId { get; set; }

        /// <summary>
        /// Range accepts 1 through 5 inclusive, so 0 or 6 fails and 3 passes.
        /// </summary>
        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        [Range(1, 5)]
        public virtual int ExpertTypeId { get; set; }

        [Editable(true)]
        [MaxLength(50, ErrorMessage = "000.005|The value is too long for this field")]
        public virtual string CompanyName { get; set; }

        [Editable(true)]
        [MaxLength(500, ErrorMessage = "000.005|The value is too long for this field")]
        public virtual string Bio { get; set; }

        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public virtual DateTimeOffset LastUpdated { get; set; }

        [Editable(true)]
        public virtual DateTimeOffset? Deleted { get; set; }
    }
}
