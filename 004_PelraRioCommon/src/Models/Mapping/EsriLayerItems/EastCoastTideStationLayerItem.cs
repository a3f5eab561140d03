/*
 * Tide station item from an Esri layer, keeping only the link found in its DESCRIPTION attribute.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelraRio.Common.Attributes;

namespace PelraRio.Common.Models.Mapping.EsriLayerItems
{
    public class EastCoastTideStationLayerItem : BaseEsriLayerItem
    {
        [EsriLayerItemKey("DESCRIPTION")]
        public string Url { get; private set; }

        public EastCoastTideStationLayerItem(IDictionary<string, object> attributeDictionary)
        : base(attributeDictionary)
        {
            // Url first holds the raw DESCRIPTION text set by the base constructor; this parses
            // that text as XML and keeps the first anchor's href, or null if there is no anchor.
            Url = XElement.Parse(Url).DescendantsAndSelf("a").Select(x => x.Attribute("href").Value).FirstOrDefault();
        }
    }
}
