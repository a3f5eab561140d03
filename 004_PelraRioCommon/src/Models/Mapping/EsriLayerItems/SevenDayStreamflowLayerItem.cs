/*
 * Streamflow forecast item from an Esri layer; the base constructor fills each property whose key
 * matches an attribute, assigning the value without conversion, and leaves the rest null. Keys are
 * qualified with two table names: LargeScale_v2 for the reach identity fields and
 * medium_term_current for the forecast values.
 */
using System;
using System.Collections.Generic;
using PelraRio.Common.Attributes;

namespace PelraRio.Common.Models.Mapping.EsriLayerItems
{
    public class SevenDayStreamflowLayerItem : BaseEsriLayerItem
    {
        /// <summary>
        /// Keys must match the attribute names exactly, including the table prefix, or the property
        /// stays null.
        /// </summary>
        [EsriLayerItemKey("egdb.dbo.LargeScale_v2.gnis_name")]
        public string Name { get; private set; }

        [EsriLayerItemKey("egdb.dbo.LargeScale_v2.objectid")]
        public long? ObjectId { get; private set; }

        [EsriLayerItemKey("egdb.dbo.LargeScale_v2.reachcode")]
        public string ReachCode { get; private set; }

        [EsriLayerItemKey("egdb.dbo.LargeScale_v2.station_id")]
        public int? StationId { get; private set; }

        [EsriLayerItemKey("egdb.dbo.LargeScale_v2.streamorder")]
        public int? StreamOrder { get; private set; }

        /// <summary>
        /// Values are set as they arrive, so the attribute's runtime type has to fit the short
        /// property type.
        /// </summary>
        [EsriLayerItemKey("egdb.dbo.medium_term_current.anomaly")]
        public short? AnomalyClass { get; private set; }

        [EsriLayerItemKey("egdb.dbo.medium_term_current.flowrate")]
        public short? FlowClass { get; private set; }

        [EsriLayerItemKey("egdb.dbo.medium_term_current.qdiff")]
        public double? Deviation { get; private set; }

        [EsriLayerItemKey("egdb.dbo.medium_term_current.qout")]
        public double? FlowRate { get; private set; }

        [EsriLayerItemKey("egdb.dbo.medium_term_current.stage")]
        public double? StageHeight { get; private set; }

        [EsriLayerItemKey("egdb.dbo.medium_term_current.timevalue")]
        public DateTimeOffset? ForecastTime { get; private set; }

        [EsriLayerItemKey("egdb.dbo.medium_term_current.velocity")]
        public double? WaterVelocity { get; private set; }

        /// <summary>
        /// The body is empty: every property is populated by BaseEsriLayerItem's reflection over
        /// the key attributes.
        /// </summary>
        public SevenDayStreamflowLayerItem(IDictionary<string, object> attributeDictionary)
        : base(attributeDictionary)
        {
        }
    }
}
