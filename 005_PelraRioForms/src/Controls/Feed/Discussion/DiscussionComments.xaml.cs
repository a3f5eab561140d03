/*
 * Code-behind for a Xamarin.Forms view whose content is defined only in XAML.
 */
using Xamarin.Forms;

namespace PelraRio.Forms.Controls.Feed.Discussion
{
    public partial class DiscussionComments : ContentView
    {
        #region Constructors

        public DiscussionComments()
        {
            // Builds the view's content from its paired XAML markup.
            InitializeComponent();
        }

        #endregion
    }
}
