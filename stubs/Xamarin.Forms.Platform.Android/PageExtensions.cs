// Stand-in for Xamarin.Forms' Android platform (PageExtensions.CreateSupportFragment): wraps a Forms page in an AndroidX
// fragment so a native screen can host it. Nothing renders the page; as the Forms platform does, the page appears when
// its fragment resumes (shown, or uncovered) and disappears when it pauses (covered, or closed).
using Android.Content;
using AndroidX.Fragment.App;

namespace Xamarin.Forms.Platform.Android
{
    public static class PageExtensions
    {
        public static Fragment CreateSupportFragment(this ContentPage view, Context context) => new PageFragment(view);

        private sealed class PageFragment : Fragment
        {
            bool _appeared;

            public PageFragment(ContentPage page) => Page = page;

            public ContentPage Page { get; }

            public override void OnResume()
            {
                base.OnResume();
                if (!_appeared)
                    Page.SendAppearing();
                _appeared = true;
            }

            public override void OnPause()
            {
                if (_appeared)
                    Page.SendDisappearing();
                _appeared = false;
                base.OnPause();
            }
        }
    }
}
