/*
 * Request to load a URL, with a flag saying whether browser history should be cleared; both are
 * fixed at construction.
 */
namespace PelraRio.Common.Models.Interaction
{
    public class LoadUrlInteraction
    {
        public string Url { get; private set; }
        public bool ShouldClearBrowserHistory { get; private set;  }

        public LoadUrlInteraction(string url, bool shouldClearBrowserHistory)
        {
            Url = url;
            ShouldClearBrowserHistory = shouldClearBrowserHistory;
        }
    }
}
