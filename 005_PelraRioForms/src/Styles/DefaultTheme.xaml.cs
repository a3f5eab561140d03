/*
 * Resource dictionary whose contents come from its paired XAML, compiled at build time.
 */
using PelraRio.Common;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DefaultTheme : ResourceDictionary
    {
        public DefaultTheme()
        {
            // Populates the dictionary from the XAML; without this call it stays empty.
            InitializeComponent();
        }
    }
}
