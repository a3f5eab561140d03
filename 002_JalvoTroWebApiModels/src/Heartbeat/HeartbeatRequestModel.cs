/*
 * A heartbeat request: an optional AfterDate cutoff, the app version string and the platform.
 */
using System;
using JalvoTro.Shared.Enums;

namespace JalvoTro.Web.Api.Models.Heartbeat
{
    public class HeartbeatRequestModel
    {
        public DateTimeOffset? AfterDate { get; set; }

        public string AppVersion { get; set; }

        public Platforms Platform { get; set; }
    }
}
