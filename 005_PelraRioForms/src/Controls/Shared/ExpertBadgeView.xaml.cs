using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace PelraRio.Forms.Controls.Shared
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpertBadgeView: ContentView
    {
        public ExpertBadgeView()
        {
            // Badge colours bind to ColorPalette on the BindingContext, which must provide it.
            InitializeComponent();
        }   
        
    }
    
}
