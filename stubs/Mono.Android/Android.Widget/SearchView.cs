// Stand-in for Android.Widget.SearchView (Mono.Android): a search box. It keeps the query the code sets, and has
// the inner views Android's own layout gives it (the edit frame with the text field, the search icon and the close
// button, under the framework's ids), so code that looks them up finds them.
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
            var frame = new LinearLayout (context) { Id = Id ("search_edit_frame") };
            AddView (frame);
            frame.AddView (new ImageView (context) { Id = Id ("search_mag_icon") });
            frame.AddView (new EditText (context) { Id = Id ("search_src_text") });
            frame.AddView (new ImageView (context) { Id = Id ("search_close_btn") });
            foreach (var icon in new[] { 0, 2 })
                ((ImageView) frame.GetChildAt (icon)).SetImageDrawable (new Android.Graphics.Drawables.ColorDrawable (default (Android.Graphics.Color)));
        }

        static int Id (string name) => Android.Content.Res.Resources.FrameworkIds["android:id/" + name];

        internal string Query { get; private set; } = string.Empty;

        /// <summary>Keeps the query; no search is submitted here.</summary>
        public virtual void SetQuery (string query, bool submit)
        {
            Query = query ?? string.Empty;
        }
    }
}
