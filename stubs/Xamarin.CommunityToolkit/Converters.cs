// Stand-in for Xamarin.CommunityToolkit (converters): the converters the XAML uses, converting values for
// real. Each can stand as a markup extension ({xct:InvertedBoolConverter}) or as a resource.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Xamarin.CommunityToolkit.Converters
{
    public abstract class ValueConverterExtension : BindableObject, IMarkupExtension<IValueConverter>
    {
        public IValueConverter ProvideValue(IServiceProvider serviceProvider) => (IValueConverter)this;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public abstract class MultiValueConverterExtension : BindableObject, IMarkupExtension<IMultiValueConverter>
    {
        public IMultiValueConverter ProvideValue(IServiceProvider serviceProvider) => (IMultiValueConverter)this;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    /// <summary>true becomes false and false becomes true, both ways.</summary>
    public class InvertedBoolConverter : ValueConverterExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Invert(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Invert(value);

        static object Invert(object value)
        {
            if (value is bool b)
                return !b;
            throw new ArgumentException("Value is not a bool", nameof(value));
        }
    }

    /// <summary>true for null, an empty string or a string of white space.</summary>
    public class IsNullOrEmptyConverter : ValueConverterExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => IsNullOrEmpty(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

        internal static bool IsNullOrEmpty(object value) => value == null || (value is string s && string.IsNullOrWhiteSpace(s));
    }

    public class IsNotNullOrEmptyConverter : ValueConverterExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !IsNullOrEmptyConverter.IsNullOrEmpty(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    /// <summary>A byte array becomes an image source reading those bytes; null stays null.</summary>
    public class ByteArrayToImageSourceConverter : ValueConverterExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            if (value is byte[] bytes)
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            throw new ArgumentException("Value is not a byte array", nameof(value));
        }

        /// <summary>
        /// Throws in this stub, unlike the toolkit, whose ConvertBack reads a stream image source
        /// back into a byte array.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    /// <summary>
    /// Only All is defined here. The toolkit's MultiBindingCondition also has conditions such as
    /// Any, Exact, GreaterThan and LessThan, which it compares against a Count property.
    /// </summary>
    public enum MultiBindingCondition
    {
        All
    }

    /// <summary>With All, true only when every bound value is true.</summary>
    public class VariableMultiValueConverter : MultiValueConverterExtension, IMultiValueConverter
    {
        public MultiBindingCondition ConditionType { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length == 0)
                return false;
            var flags = values.Select(v => v is bool b && b).ToList();
            switch (ConditionType)
            {
                case MultiBindingCondition.All:
                default:
                    return flags.All(f => f);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
