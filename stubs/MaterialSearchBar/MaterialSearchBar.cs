// Stand-in for tk.supernovaic.MaterialSearchBar (MaterialSearchBar): a search bar with a text field, suggestions and a
// navigation button. Plain: it keeps its settings; its text field is an ordinary EditText.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace tk.supernovaic.MaterialSearchBar
{
    public class MaterialSearchBar : RelativeLayout
    {
        public MaterialSearchBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SearchEdit = new EditText(context);
            AddView(SearchEdit);
        }

        protected MaterialSearchBar(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public EditText SearchEdit { get; }

        public int MaxSuggestionCount { get; private set; }

        public bool NavButtonEnabled { get; private set; }

        public void SetMaxSuggestionCount(int count) => MaxSuggestionCount = count;

        public void SetNavButtonEnabled(bool navButtonEnabled) => NavButtonEnabled = navButtonEnabled;
    }
}
