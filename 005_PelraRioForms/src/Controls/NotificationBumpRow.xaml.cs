/*
 * Code-behind whose constructor loads this control's layout declared in XAML.
 */
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls
{
    public partial class NotificationBumpRow
    {
        public NotificationBumpRow()
        {
            InitializeComponent();
        }
    }
}
