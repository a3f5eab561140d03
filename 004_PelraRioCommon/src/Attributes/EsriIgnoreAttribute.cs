/*
 * Marks an enum field so that GetEsriIgnore reports true for that value.
 */
using System;
namespace PelraRio.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EsriIgnoreAttribute : Attribute
    {
        public EsriIgnoreAttribute()
        {
        }
    }
}
