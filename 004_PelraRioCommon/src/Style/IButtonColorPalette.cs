using System.Drawing;

namespace PelraRio.Common.Style
{
	/// <summary>
	/// Provides different color properties based on brand and theme.
	/// </summary>
	public interface IButtonColorPalette
	{
		/// <summary>
		/// Colours for a single button style.
		/// </summary>
		Color BackgroundColor { get; }

		Color BorderColor { get; }

		Color TextColor { get; }

	}
}
