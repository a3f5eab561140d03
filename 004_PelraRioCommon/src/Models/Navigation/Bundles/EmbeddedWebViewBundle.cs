namespace PelraRio.Common.Models.Navigation.Bundles
{
    /// <summary>
    /// Data needed for a ViewModel to navigate to the EmbeddedWebView View
    /// </summary>
    public class EmbeddedWebViewBundle
    {
        public string Url { get; private set; }
        public bool AddZaldevanAuth { get; private set; }

        /// <summary>
        /// AddZaldevanAuth tells the web view whether to attach the user's credentials to the
        /// request.
        /// </summary>
        public EmbeddedWebViewBundle(string url, bool addZaldevanAuth)
        {
            Url = url;
            AddZaldevanAuth = addZaldevanAuth;
        }
    }
}
