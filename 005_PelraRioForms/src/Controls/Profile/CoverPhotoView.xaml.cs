/*
 * Xamarin.Forms content view whose constructor builds its layout from its paired XAML markup.
 */
using MvvmCross.Forms.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile
{
	public partial class CoverPhotoView : ContentView
	{
		public CoverPhotoView()
		{
			this.InitializeComponent();
		}
	}
}
