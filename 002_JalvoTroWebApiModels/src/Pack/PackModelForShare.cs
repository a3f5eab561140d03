/*
 * Pairs a pack id and a user id, both Guids.
 */
using System;

namespace JalvoTro.Web.Api.Models.Pack
{
    public class PackModelForShare
    {
        public Guid PackId { get; set; }

        public Guid UserId { get; set; }
    }
}
