using Xamarin.Forms;

namespace PelraRio.Common.Style
{
	/// <summary>
	/// Provides different color properties based on brand and theme.
	/// </summary>
	public interface IAppColorPalette
	{
		/// <summary>
		/// Palette used for pages when no more specific one applies.
		/// </summary>
		IPageColorPalette DefaultPagePalette { get; }
	}
}
