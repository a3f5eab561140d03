/*
 * Code-behind for a page typed to LogbookViewModel through ContentPageBase; it loads its compiled
 * XAML layout and keeps content inside the iOS safe area.
 */
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using PelraRio.Common.ViewModels.Logbook;

namespace PelraRio.Forms.Views.Logbook
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogbookPage : ContentPageBase<LogbookViewModel>
    {
        public LogbookPage()
        {
            InitializeComponent();

            // Pads content clear of iOS screen insets such as the notch; other platforms ignore
            // this setting.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
        }
    }
}
