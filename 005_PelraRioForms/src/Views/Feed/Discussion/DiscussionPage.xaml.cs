/*
 * Code-behind for a discussion page that keeps content inside the iOS safe area and, on iOS only,
 * sets the view model's AdjustEditorLayout flag while an editor has focus.
 */
using System;
using PelraRio.Common.ViewModels.Discussion;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Views.Feed.Discussion
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiscussionPage : ContentPageBase<DiscussionViewModel>
    {
        public DiscussionPage ()
        {
            InitializeComponent ();
            
			// Keeps page content clear of the iOS notch and home-indicator areas.
			On<iOS>().SetUseSafeArea(true);
        }

        /// <summary>
        /// Clears the flag set by Editor_Focused, so it is true only while the editor has focus;
        /// other platforms never change it.
        /// </summary>
        void Editor_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ViewModel.AdjustEditorLayout = false;
            }
        }

        void Editor_Focused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                ViewModel.AdjustEditorLayout = true;
            }
        }
    }
}
