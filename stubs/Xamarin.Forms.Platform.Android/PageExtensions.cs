// Stand-in for Xamarin.Forms' Android platform (PageExtensions.CreateSupportFragment): wraps a Forms page in an AndroidX
// fragment so a native screen can host it. Plain: the fragment keeps the page; nothing renders it.
using Android.Content;
using AndroidX.Fragment.App;

namespace Xamarin.Forms.Platform.Android
{
    public static class PageExtensions
    {
        public static Fragment CreateSupportFragment(this ContentPage view, Context context) => new PageFragment(view);

        private sealed class PageFragment : Fragment
        {
            public PageFragment(ContentPage page) => Page = page;

            public ContentPage Page { get; }
        }
    }
}
