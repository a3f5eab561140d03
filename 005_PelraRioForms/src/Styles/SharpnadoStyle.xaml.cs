/*
 * Code-behind for a XAML resource dictionary, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Styles
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SharpnadoStyle : ResourceDictionary
    {
        public SharpnadoStyle()
        {
            // Fills this dictionary from its XAML markup; without this call it stays empty.
            InitializeComponent();
        }

    }
}
