/*
 * Request for an acknowledgment dialog with a title, message and callback; unlike title and
 * message, the callback can be replaced after construction.
 */
using System;

namespace PelraRio.Common.Models.Interaction
{
    public class AcknowledgeAction
    {
        public Action Callback { get; set; }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public AcknowledgeAction(string title, string message, Action callback)
        {
            Title = title;
            Message = message;
            Callback = callback;
        }
    }
}
