// Stand-in for Android.Widget.SearchView (Mono.Android): a search box. It keeps the query the code sets.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Widget
{
    [Register ("android/widget/SearchView", DoNotGenerateAcw = true)]
    public class SearchView : LinearLayout
    {
        public SearchView (Context context)
            : base (context)
        {
        }

        internal string Query { get; private set; } = string.Empty;

        /// <summary>Keeps the query; no search is submitted here.</summary>
        public virtual void SetQuery (string query, bool submit)
        {
            Query = query ?? string.Empty;
        }
    }
}
