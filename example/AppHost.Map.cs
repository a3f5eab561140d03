using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Gms.Maps.Model;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;

namespace LorveNex.Example
{
    /// <summary>The map renderer's input: a press and hold or a tap at a position, raised on the listener the map view registered.</summary>
    public sealed partial class AppHost
    {
        /// <summary>A long press on the map on screen at the position.</summary>
        public async Task Press(double latitude, double longitude)
        {
            var listener = OnScreen<Android.Gms.Maps.MapView>().Select(m => m.Map?.OnMapLongClickListener).FirstOrDefault(l => l != null)
                           ?? throw new InvalidOperationException("no map on screen takes a long press");
            listener.OnMapLongClick(new LatLng(latitude, longitude));
            await Settle(null);
        }

        /// <summary>A tap on the map on screen at the position; with <c>layer=&lt;name&gt;</c> it falls on a feature of the map's layer of
        /// that name (or id) carrying the other <c>name=value</c> pairs as its attributes (see Attribute), which the renderer's identify of that
        /// layer then finds while the layer is shown. Only the Esri map view takes taps (the Google one registers no listener).</summary>
        public async Task MapTap(double latitude, double longitude, string[] typed)
        {
            var view = OnScreen<Esri.ArcGISRuntime.UI.Controls.MapView>().FirstOrDefault()
                       ?? throw new InvalidOperationException("no map on screen takes a tap");
            // A value runs to the next name= (so a layer's name may hold spaces); one in double quotes stays text.
            var attributes = Regex.Matches(string.Join(" ", typed), @"(\S+?)=(""[^""]*""|.*?)(?=\s+[^\s=""]+=|$)")
                .ToDictionary(m => m.Groups[1].Value, m => Attribute(m.Groups[2].Value));
            Layer layer = null;
            if (attributes.Remove("layer", out var name))
                layer = view.Map?.AllLayers.FirstOrDefault(l => l.Name == name.ToString() || l.Id == name.ToString())
                        ?? throw new InvalidOperationException($"the map holds no layer {name}");
            view.Tap(new MapPoint(longitude, latitude, SpatialReferences.Wgs84), layer, attributes);
            await Settle(null);
        }

        /// <summary>A typed attribute as a feature service's field holds it: a number, a date, else text.</summary>
        static object Attribute(string text)
            => text.StartsWith("\"") ? text.Trim('"')
               : double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number
               : DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : (object)text;
    }
}
