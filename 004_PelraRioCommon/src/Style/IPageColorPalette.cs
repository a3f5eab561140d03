/*
 * Per-page set of System.Drawing colors. It covers background shades, primary and secondary
 * accents, lighter and darker primary, and link color, plus nested chart, text and button palettes
 * and two status colors.
 */
using System.Drawing;


namespace PelraRio.Common.Style
{
	/// <summary>
	/// Provides different color properties on a page based on brand and theme.
	/// </summary>
	public interface IPageColorPalette
	{
		Color BackgroundColor { get; }

		Color SecondaryBackgroundColor { get; }

		Color TernaryBackgroundColor { get; }

		Color PrimaryColor { get; }

		Color SecondaryColor { get; }

		Color LinkTextColor { get; }

		Color LighterPrimaryColor { get; }

		Color DarkerPrimaryColor { get; }

		/// <summary>
		/// The nested palettes give text and buttons their own primary and secondary sets.
		/// </summary>
		IChartColors ChartColors { get; }

		ITextColorPalette PrimaryTextPalette { get; }

		ITextColorPalette SecondaryTextPalette { get; }

		IButtonColorPalette PrimaryButtonPalette { get; }

		IButtonColorPalette SecondaryButtonPalette { get; }

		Color LiveColor { get; }

		Color ZaldevanProColor { get; }

	}
}
