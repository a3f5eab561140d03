/*
 * Base of an obsolete notification hierarchy; the constructor stamps Type with the runtime class
 * name, so each subclass reports its own name.
 */
using System;

namespace JalvoTro.Web.Api.Models.Profile.Notifications
{
    [System.Obsolete("Use JalvoTro.Web.Api.Models.Notifications instead")]
    public class Notification
    {
        public string Type { get; set; }

        public Profile.ProfileModel Source { get; set; }

        public Notification()
        {
            this.Type = this.GetType().Name;
        }
    }
}
