// Stand-in for Esri ArcGIS Runtime (symbols and renderers): plain holders of what the callers set.
using System.Collections.Generic;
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

    public abstract class LineSymbol : Symbol
    {
        public Color Color { get; protected set; }
        public double Width { get; protected set; }
    }

    public class SimpleLineSymbol : LineSymbol
    {
        public SimpleLineSymbol(SimpleLineSymbolStyle style, Color color, double width)
        {
            Style = style;
            Color = color;
            Width = width;
        }

        public SimpleLineSymbolStyle Style { get; }
    }

    public abstract class FillSymbol : Symbol
    {
        public Color Color { get; set; }
    }

    public abstract class Renderer
    {
    }

    /// <summary>One value of a unique value renderer: its label and the symbol drawn for it.</summary>
    public class UniqueValue
    {
        public UniqueValue(string label, Symbol symbol)
        {
            Label = label;
            Symbol = symbol;
        }

        public string Label { get; }
        public Symbol Symbol { get; }
    }

    public class UniqueValueRenderer : Renderer
    {
        public IList<UniqueValue> UniqueValues { get; } = new List<UniqueValue>();
    }
}
