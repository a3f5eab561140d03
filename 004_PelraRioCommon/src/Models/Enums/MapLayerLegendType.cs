/*
 * Legend styles for a map layer. Only a color gradient is defined.
 */
namespace PelraRio.Common.Models.Enums
{
    public enum MapLayerLegendType
    {
        ColorGradient,
    }
}
