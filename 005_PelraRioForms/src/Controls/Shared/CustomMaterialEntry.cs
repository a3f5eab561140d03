using MvvmCross.ViewModels;
using Xamarin.Forms;

namespace PelraRio.Forms.Controls.Shared
{
    /// <summary>
    /// A separate Entry subtype, so styles can target it apart from plain Entry.
    /// </summary>
    public class CustomMaterialEntry:Entry
    {
        public CustomMaterialEntry()
        {
        }

    }
}
