/*
 * Returns a logged-in user's Guid id together with a token string.
 */
using System;

namespace JalvoTro.Web.Api.Models
{
    public class LoginResponseModel 
    {
        public Guid UserId { get; set; }
        public string Token { get; set; }
    }
}
