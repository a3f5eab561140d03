/*
 * Base shapes for models keyed by a value-type id, with a sync variant that adds last-updated,
 * deleted and created timestamps.
 */
using JalvoTro.Shared.Enums;
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class BaseModel<T> where T: struct
    {
        /// <summary>
        /// T? lets the id stay null until set, apart from default(T) such as 0.
        /// </summary>
        [Editable(false)]
        public T? Id { get; set; }
    }

    public class BaseModelSupportsSync<T>: BaseModel<T> where T : struct
    {
        [Editable(true)]
        [Required(ErrorMessage = "000.001|Value is required.")]
        public DateTimeOffset LastUpdated { get; set; }
        [Editable(true)]
        public DateTimeOffset? Deleted { get; set; }

        public DateTimeOffset? Created { get; set; }
    }
}
