/*
 * Names one image for an enum field; GetImage returns it, or null when the field has none.
 */
using System;
namespace PelraRio.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ImageAttribute : Attribute
    {
        public string ImageName { get; private set; }
        public ImageAttribute(string imageName)
        {
            ImageName = imageName;
        }
    }
}
