/*
 * Describes one map layer for an enum field, and several may be stacked on the same field;
 * GetEsriLayerInfo returns them sorted by Order.
 */
using PelraRio.Common.Models.Enums;
using System;
using System.Runtime.CompilerServices;

namespace PelraRio.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class EsriMapLayerAttribute : MapLayerAttribute
    {
        public string MapId { get; private set; }
        public string LayerName { get; private set; }
        public bool Animated { get; set; }
        public bool ShowLegend { get; set; }
        public MapLayerLegendType LegendType { get; set; }
        public int Order { get; private set; }

        public int SublayerLegendIndex { get; set; } = 0;

        /// <summary>
        /// When order is left out, the compiler passes the source line of the attribute, so stacked
        /// layers sort top to bottom as written.
        /// </summary>
        public EsriMapLayerAttribute(
            string mapId = null,
            [CallerLineNumber] int order = 0,
            string layerName = null)
        {
            MapId = mapId;
            Order = order;
            LayerName = layerName;
        }
    }
}
