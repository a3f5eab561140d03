// Stand-in for Xamarin.CommunityToolkit (init and XAML namespace): the app calls XCT.Init once at start;
// the XAML reaches the toolkit's converters, behaviors and views through the "xct" schema.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Converters")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Behaviors")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        /// <summary>Nothing to prepare: every toolkit type here works without a platform.</summary>
        public static void Init()
        {
        }
    }
}
