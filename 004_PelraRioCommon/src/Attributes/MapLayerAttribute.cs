/*
 * Empty base class that EsriMapLayerAttribute derives from; it adds nothing of its own.
 */
using PelraRio.Common.Models.Enums;
using System;
using System.Runtime.CompilerServices;

namespace PelraRio.Common.Attributes
{
    public class MapLayerAttribute : Attribute
    {
        public MapLayerAttribute()
        {
        }
    }
}
