/*
 * Carries one key string, fixed when the attribute is applied and readable afterwards.
 */
using System;
namespace PelraRio.Common.Attributes
{
    public class EsriLayerItemKeyAttribute : Attribute
    {
        public string Key { get; private set; }
        public EsriLayerItemKeyAttribute(string key)
        {
            Key = key;
        }
    }
}
