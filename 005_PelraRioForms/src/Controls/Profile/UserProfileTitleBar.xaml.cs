/*
 * Xamarin.Forms content view whose constructor only loads its XAML-defined layout.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace PelraRio.Forms.Controls.Profile
{
    public partial class UserProfileTitleBar : ContentView
    {
        public UserProfileTitleBar()
        {
            // Builds the child elements declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
