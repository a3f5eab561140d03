// Stand-in for Esri ArcGIS Runtime (symbols and renderers): plain holders of what the callers set.
using System.Drawing;
using System.IO;
using System.Threading.Tasks;

namespace Esri.ArcGISRuntime.Symbology
{
    public abstract class Symbol
    {
    }

    public class PictureMarkerSymbol : Symbol
    {
        private PictureMarkerSymbol(byte[] image) => Image = image;

        /// <summary>The picture's bytes, or null when no stream was given.</summary>
        public byte[] Image { get; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double OffsetY { get; set; }

        public static async Task<PictureMarkerSymbol> CreateAsync(Stream stream)
        {
            if (stream == null) return new PictureMarkerSymbol(null);
            using (var copy = new MemoryStream())
            {
                await stream.CopyToAsync(copy);
                return new PictureMarkerSymbol(copy.ToArray());
            }
        }
    }

    public enum SimpleLineSymbolStyle
    {
        Dot,
        Solid
    }

    public class SimpleLineSymbol : Symbol
    {
        public SimpleLineSymbol(SimpleLineSymbolStyle style, Color color, double width)
        {
            Style = style;
            Color = color;
            Width = width;
        }

        public SimpleLineSymbolStyle Style { get; }
        public Color Color { get; }
        public double Width { get; }
    }

    public abstract class Renderer
    {
    }

    public class UniqueValueRenderer : Renderer
    {
    }
}
