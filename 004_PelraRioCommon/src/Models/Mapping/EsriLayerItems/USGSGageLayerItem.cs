/*
 * USGS gauge item from an Esri layer, filled by the base constructor from the attribute key on
 * each property; keys absent from the dictionary leave their property null.
 */
using System;
using System.Collections.Generic;
using PelraRio.Common.Attributes;

namespace PelraRio.Common.Models.Mapping.EsriLayerItems
{
    public class USGSGageLayerItem : BaseEsriLayerItem
    {
        [EsriLayerItemKey("flow_cfs")]
        public double? FlowCfs { get; private set; }

        [EsriLayerItemKey("flowurl")]
        public string FlowUrl { get; private set; }

        [EsriLayerItemKey("graphurl")]
        public string GraphUrl { get; private set; }

        /// <summary>
        /// Assigned without conversion, so the incoming value must already be a DateTimeOffset for
        /// this to be set.
        /// </summary>
        [EsriLayerItemKey("lastupdate")]
        public DateTimeOffset? LastUpdate { get; private set; }

        [EsriLayerItemKey("name")]
        public string Name { get; private set; }

        [EsriLayerItemKey("objectid")]
        public long? ObjectId { get; private set; }

        [EsriLayerItemKey("org")]
        public string Organization { get; private set; }

        [EsriLayerItemKey("stage_ft")]
        public double? StageFeet { get; private set; }

        [EsriLayerItemKey("stageurl")]
        public string StageUrl { get; private set; }

        /// <summary>
        /// The station id is kept as a string here, whereas SevenDayStreamflowLayerItem maps its
        /// station id to int?.
        /// </summary>
        [EsriLayerItemKey("stationid")]
        public string StationId { get; private set; }

        [EsriLayerItemKey("stationurl")]
        public string StationUrl { get; private set; }

        [EsriLayerItemKey("status")]
        public string Status { get; private set; }

        public USGSGageLayerItem(IDictionary<string, object> attributeDictionary)
        : base(attributeDictionary)
        {
        }
    }
}
