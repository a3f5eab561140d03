/*
 * Common email share input: recipient addresses and a message.
 */
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Models.Social
{
    public class ShareEmailModelBase
    {
        public List<string> EmailRecipients { get; set; }

        public string Message { get; set; }
    }
}
