using Xamarin.Forms;

namespace PelraRio.Forms.Effects
{
    /// <summary>
    /// Routing effect that platform renderers resolve by the id "PelraRio.NoUnderlineEffect"; each
    /// platform must export an effect under that exact id.
    /// </summary>
    public class NoUnderlineEffect : RoutingEffect
    {
        public NoUnderlineEffect() : base("PelraRio.NoUnderlineEffect")
        {
        }
    }
}
