using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PelraRio.Common.Attributes;

namespace PelraRio.Common.Models.Mapping.EsriLayerItems
{
    /// <summary>
    /// Base model for deserializing Esri ArcGIS layers observed in the live mapping
    /// </summary>
    public class BaseEsriLayerItem
    {
        /// <summary>
        /// Sets our FeatureCollection element attributes using the EsriLayerItemKey attribute as a guide
        /// </summary>
        public BaseEsriLayerItem(IDictionary<string, object> attributeDictionary)
        {
            // Reads public properties of the runtime subclass, so derived items fill their own
            // keyed properties.
            var propertyInfos = GetType().GetProperties();
            foreach (var propertyInfo in propertyInfos)
            {
                // Properties without the key attribute are skipped and keep their defaults.
                if (!(propertyInfo.GetCustomAttributes(typeof(EsriLayerItemKeyAttribute), false).FirstOrDefault(p => p is EsriLayerItemKeyAttribute) is
                    EsriLayerItemKeyAttribute attribute))
                    continue;
                
                // Keys absent from the dictionary leave the property unset. A value whose runtime
                // type does not match the property type makes SetValue throw.
                if (attributeDictionary.TryGetValue(attribute.Key, out var value))
                {
                    propertyInfo.SetValue(this, value);
                }
            }
        }
    }
}
