/*
 * Four chart series colors, Color1 through Color4, as System.Drawing values.
 */
using System.Drawing;

namespace PelraRio.Common.Style
{
	public interface IChartColors
	{
		Color Color1 { get; }

		Color Color2 { get; }

		Color Color3 { get; }

		Color Color4 { get; }
	}
}
