/*
 * Holds the display settings and command for one sign-in bar: title, colors, font family, optional
 * icon name and the command run on tap. The values are given once in the constructor, and the
 * color and font properties raise change notifications if they are set later. ColorPalette
 * resolves the default page palette from the IoC container on each read.
 */
using System.Windows.Input;
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Login
{
	public class SocialBarViewModel: MvxViewModel
	{
		private string _fontfamily = string.Empty;
		private System.Drawing.Color? _textColor;
		private System.Drawing.Color? _barBackgroundColor;
		private System.Drawing.Color? _iconColor;
		private System.Drawing.Color? _barBorderColor;

		public ICommand Command { get; set; }
		public string Title { get; set; }
		public string BarIcon { get; set; }
		public IPageColorPalette ColorPalette { get => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette; }
		public System.Drawing.Color? TextColor { get => _textColor; set { SetProperty(ref _textColor, value); } }
		public System.Drawing.Color? BarBackgroundColor { get => _barBackgroundColor; set { SetProperty(ref _barBackgroundColor, value); } }
		public string Fontfamily { get => _fontfamily; set { SetProperty(ref _fontfamily, value); } }
		public System.Drawing.Color? IconColor { get => _iconColor; set { SetProperty(ref _iconColor, value); } }
		public System.Drawing.Color? BarBorderColor { get => _barBorderColor; set { SetProperty(ref _barBorderColor, value); } }

		/// <summary>
		/// When iconColor is omitted it is default(Color), and command and barIcon default to null.
		/// </summary>
		public SocialBarViewModel(string title, System.Drawing.Color textColor, System.Drawing.Color barBackgroundColor, string fontFamily, System.Drawing.Color barBorderColor, System.Drawing.Color iconColor = default,  ICommand command = null, string barIcon = null)
		{

			Title = title;
			TextColor = textColor;
			BarBackgroundColor = barBackgroundColor;
			Fontfamily = fontFamily;
			Command = command;
			BarIcon = barIcon;
			BarBorderColor = barBorderColor;
			IconColor = iconColor;
		}
	}
}
