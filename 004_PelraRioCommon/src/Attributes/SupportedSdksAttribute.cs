/*
 * Records which MapSdk flags an enum field supports; callers query them through SupportsSdk.
 */
using PelraRio.Common.Models.Mapping;
using System;

namespace PelraRio.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class SupportedSdksAttribute : Attribute
    {
        private MapSdk MapSdks;

        /// <summary>
        /// True when the two flag sets share any bit, so a zero argument always gives false.
        /// </summary>
        public bool SupportsSdk(MapSdk mapSdk) => (MapSdks & mapSdk) != 0;

        public SupportedSdksAttribute(MapSdk mapSdks)
        {
            MapSdks = mapSdks;
        }

        public SupportedSdksAttribute(params MapSdk[] mapSdks)
        {
            foreach (var mapSdk in mapSdks)
            {
                MapSdks |= mapSdk;
            }
        }
    }
}
