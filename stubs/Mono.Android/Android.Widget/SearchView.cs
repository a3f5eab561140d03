// Stand-in for Android.Widget.SearchView (Mono.Android): a search box. It keeps its query and raises its
// query events when the code sets the query.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    [Register ("android/widget/SearchView", DoNotGenerateAcw = true)]
    public class SearchView : LinearLayout
    {
        public SearchView (Context context)
            : base (context)
        {
        }

        public SearchView (Context context, IAttributeSet attrs)
            : base (context, attrs)
        {
        }

        public SearchView (Context context, IAttributeSet attrs, int defStyleAttr)
            : base (context, attrs, defStyleAttr)
        {
        }

        public SearchView (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
            : base (context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected SearchView (IntPtr javaReference, JniHandleOwnership transfer)
            : base (javaReference, transfer)
        {
        }

        string query = string.Empty;

        public virtual string Query => query;

        public virtual string QueryHint { get; set; }

        public virtual bool Iconified { get; set; } = true;

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public virtual void SetQuery (string query, bool submit)
        {
            this.query = query ?? string.Empty;
            QueryTextChange?.Invoke (this, new QueryTextChangeEventArgs (false, this.query));
            if (submit)
                QueryTextSubmit?.Invoke (this, new QueryTextSubmitEventArgs (false, this.query));
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs (bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }

            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs (bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }

            public string Query { get; }
        }
    }
}
