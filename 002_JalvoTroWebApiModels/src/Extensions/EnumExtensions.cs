/*
 * Reads the DescriptionAttribute text from the field that declares an enum value, using
 * reflection, and returns null whenever no text can be found.
 */
using System;
using System.ComponentModel;

namespace JalvoTro.Web.Api.Models.Extensions
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum value)
        {
            var type = value.GetType();
            // Enum.GetName returns null for a value with no matching named member, such as an
            // undeclared number, so that case falls through to null.
            var contextualValueName = Enum.GetName(type, value);
            if (contextualValueName != null)
            {
                var contextualValueMemberInfo = type.GetField(contextualValueName);

                if (contextualValueMemberInfo != null)
                {
                    var contextualAttributes =
                        Attribute.GetCustomAttribute(contextualValueMemberInfo,
                            typeof(DescriptionAttribute)) as DescriptionAttribute;

                    // A named member without a Description attribute also yields null, not its
                    // name, so callers must handle null.
                    if (contextualAttributes != null)
                    {
                        return contextualAttributes.Description;
                    }
                }
            }

            return null;
        }
    }
}
