using System;

namespace PelraRio.Common.Models.Enums
{
    /// <summary>
    /// Display text for an enum member; GetDescription prefers it over DescriptionAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumDescriptionAttribute : Attribute
    {
        public string Description { get; }

        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }
    }
}
