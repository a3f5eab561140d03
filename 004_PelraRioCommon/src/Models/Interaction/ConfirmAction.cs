/*
 * Confirmation request with a title and message; the bool result is delivered by completing
 * TaskCompletionSource, whose Task the requester can await.
 */
using System.Threading.Tasks;

namespace PelraRio.Common.Models.Interaction
{
    public class ConfirmAction
    {
        public string Title { get; private set; }
        public string Message { get; private set; }

        public readonly TaskCompletionSource<bool> TaskCompletionSource = new TaskCompletionSource<bool>();

        public ConfirmAction(string title, string message)
        {
            Title = title;
            Message = message;
        }
    }
}
