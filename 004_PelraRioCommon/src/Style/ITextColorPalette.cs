using System.Drawing;

namespace PelraRio.Common.Style
{
	/// <summary>
	/// Provides different color properties for text based on brand and theme.
	/// </summary>
	public interface ITextColorPalette
	{
		Color Color { get; }

		Color InvertedColor { get; }

		Color SelectedColor { get; }

		/// <summary>
		/// Decides whether InvertedColor reads better than Color on the given background.
		/// </summary>
		bool ShouldUseInvertedColorForBackground(Color backgroundColor);
	}
}
