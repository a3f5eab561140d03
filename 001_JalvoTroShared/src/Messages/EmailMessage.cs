/*
 * Plain email container holding a list of recipient addresses, the sender's address and name, the
 * subject, the body, and a flag that marks the body as HTML.
 */
using System.Collections.Generic;

namespace JalvoTro.Shared.Messages
{
    public class EmailMessage
    {
        public List<string> To { get; set; }
        public string From { get; set; }
        public string FromName { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool IsEmailHtml { get; set; }
    }
}
