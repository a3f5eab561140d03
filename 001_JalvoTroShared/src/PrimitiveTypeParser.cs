/*
 * Turns a string into T through the converter TypeDescriptor supplies for T, so Parse<int>("42")
 * returns 42; text the converter rejects throws.
 */
using System.ComponentModel;

namespace JalvoTro.Shared
{
    public class PrimitiveTypeParser
    {
        public static T Parse<T>(string valueAsString)
        {
            var converter = TypeDescriptor.GetConverter(typeof(T));
            var parsedValue = converter.ConvertFromString(valueAsString);
            return (T)parsedValue;
        }
    }
}
