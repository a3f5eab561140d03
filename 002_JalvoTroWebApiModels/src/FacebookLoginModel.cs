/*
 * Binds a Facebook login payload: names, email, a required user id, access token and a picture
 * nested two levels deep, picture then data, as in the JSON layout.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class FacebookLoginModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Obsolete makes any code that reads or writes Name raise a compiler warning.
        /// </summary>
        [Obsolete("Use FirstName and LastName instead")]
        public string Name { get; set; }
        public string Email { get; set; }
        [Required(ErrorMessage = "000.001|Value is required.")]
        public string UserId { get; set; }
        public FacebookPicture Picture { get; set; }
        public string AccessToken { get; set; }

        public class FacebookPicture
        {
            public FacebookPictureData Data { get; set; }

            public class FacebookPictureData
            {
                public int Height { get; set; }
                public int Width { get; set; }
                public string Url { get; set; }
                /// <summary>
                /// This JSON key is snake_case, so it is mapped explicitly; the other fields match
                /// by name.
                /// </summary>
                [JsonProperty("is_silhouette")]
                public bool IsSilhouette { get; set; }
            }
        }
    }
}
