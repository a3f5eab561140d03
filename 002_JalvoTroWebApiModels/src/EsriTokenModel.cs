/*
 * Holds an access token with its absolute expiration as a DateTimeOffset.
 */
using System;

namespace JalvoTro.Web.Api.Models
{
    public class EsriTokenModel
    {
        public string Token { get; set; }
        public DateTimeOffset Expiration { get; set; }
    }
}
