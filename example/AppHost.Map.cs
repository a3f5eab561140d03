using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Gms.Maps.Model;
using AndroidX.Fragment.App;

namespace LorveNex.Example
{
    /// <summary>The map renderer's input: a press and hold at a position, raised on the listener the map view registered with its map.</summary>
    public sealed partial class AppHost
    {
        /// <summary>A long press on the map on screen at the position.</summary>
        public async Task Press(double latitude, double longitude)
        {
            var listener = MapsOnScreen().Select(m => m.Map?.OnMapLongClickListener).FirstOrDefault(l => l != null)
                           ?? throw new InvalidOperationException("no map on screen takes a long press");
            listener.OnMapLongClick(new LatLng(latitude, longitude));
            await Settle(null);
        }

        /// <summary>The renderers' map views in the views on screen, newest first.</summary>
        System.Collections.Generic.IEnumerable<Android.Gms.Maps.MapView> MapsOnScreen()
            => Visible.SelectMany(s => Descendants(s.View is Activity activity ? activity.ContentView : (s.View as Fragment)?.View))
                .OfType<Android.Gms.Maps.MapView>();
    }
}
