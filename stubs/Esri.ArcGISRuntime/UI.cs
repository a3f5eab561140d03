// Stand-in for Esri ArcGIS Runtime (graphics overlays): graphics keep their geometry, attributes and
// symbol; an overlay's extent is computed from the graphics it holds. Nothing is drawn.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Symbology;

namespace Esri.ArcGISRuntime.UI
{
    public class Graphic : Data.IGeoElement
    {
        public Graphic(Geometry.Geometry geometry, Symbol symbol) : this(geometry, null, symbol)
        {
        }

        public Graphic(Geometry.Geometry geometry, IEnumerable<KeyValuePair<string, object>> attributes, Symbol symbol)
        {
            Geometry = geometry;
            Symbol = symbol;
            if (attributes != null)
                foreach (var attribute in attributes)
                    Attributes[attribute.Key] = attribute.Value;
        }

        public Geometry.Geometry Geometry { get; set; }
        public Symbol Symbol { get; set; }
        public IDictionary<string, object> Attributes { get; } = new Dictionary<string, object>();
    }

    public class GraphicsOverlay
    {
        public ObservableCollection<Graphic> Graphics { get; } = new ObservableCollection<Graphic>();

        /// <summary>The envelope around every graphic's geometry; null when there is none.</summary>
        public Envelope Extent
        {
            get
            {
                var geometries = new List<Geometry.Geometry>();
                foreach (var graphic in Graphics)
                    geometries.Add(graphic.Geometry);
                return GeometryEngine.CombineExtents(geometries);
            }
        }
    }

    public class GraphicsOverlayCollection : ObservableCollection<GraphicsOverlay>
    {
    }
}
