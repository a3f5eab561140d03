/*
 * Resource dictionary of styles whose entries come from its paired XAML markup.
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
            // Loads the XAML-defined entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
	}
}
