/*
 * Two shapes of an expert link: the full model with a keyed Id, and the create form, which has the
 * same fields but no Id. Both require expert id, Swp, name, url and last-updated time, while
 * Deleted is an optional timestamp.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class ExpertLinkModel
    {
        /// <summary>
        /// Key marks Id as the identity, and the create form leaves it out entirely.
        /// </summary>
        [Key]
        [Editable(false)]
        public int Id { get; set; }

        /// <summary>
        /// Error messages pair a code and a text with a pipe, the same pair on every required field
        /// in both shapes.
        /// </summary>
        [Editable(false)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public int ExpertId { get; set; }

        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public int Swp { get; set; }

        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public string Name { get; set; }

        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public string Url { get; set; }

        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public DateTimeOffset LastUpdated { get; set; }

        /// <summary>
        /// The only nullable field, so it is the one timestamp that may be absent.
        /// </summary>
        [Editable(true)]
        public DateTimeOffset? Deleted { get; set; }
    }

    public class ExpertLinkModelForCreate
    {
        [Editable(false)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public int ExpertId { get; set; }

        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public int Swp { get; set; }

        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public string Name { get; set; }

        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public string Url { get; set; }

        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public DateTimeOffset LastUpdated { get; set; }

        [Editable(true)]
        public DateTimeOffset? Deleted { get; set; }
    }
}
