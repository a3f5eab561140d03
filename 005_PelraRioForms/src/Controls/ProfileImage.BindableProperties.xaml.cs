/*
 * Declares the sizing and layout settings of the ProfileImage view as bindable properties. Each
 * one is created the same way: a property name, a value type, ProfileImage as the declaring type,
 * and two-way binding by default. Each static field is an identifier shared by all instances. The
 * values themselves are stored per instance in the BindableObject property store, so bindings and
 * styles can target them by name from XAML.
 */
using PelraRio.Common.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls
{
    public partial class ProfileImage : ContentView
    {
        /// <summary>
        /// Bindings and XAML attributes look properties up by the propertyName string. The field
        /// name and that string follow the Name and NameProperty pairing, so renaming only one of
        /// them breaks lookups by name.
        /// </summary>
        public static readonly BindableProperty ImageSizeProperty =
            BindableProperty.Create(
                propertyName: "ImageSize",
                returnType: typeof(double),
                declaringType: typeof(ProfileImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );
        public static readonly BindableProperty ProFontSizeProperty =
            BindableProperty.Create(
                propertyName: "ProFontSize",
                returnType: typeof(double),
                declaringType: typeof(ProfileImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );
        /// <summary>
        /// With BindingMode.TwoWay as the default, a value set on the control is written back to
        /// the bound source property unless the binding states another mode.
        /// </summary>
        public static readonly BindableProperty BorderSizeProperty =
            BindableProperty.Create(
                propertyName: "BorderSize",
                returnType: typeof(double),
                declaringType: typeof(ProfileImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );
        public static readonly BindableProperty LiveSectionSizeProperty =
            BindableProperty.Create(
                propertyName: "LiveSectionSize",
                returnType: typeof(double),
                declaringType: typeof(ProfileImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );

        /// <summary>
        /// Every property in this file passes the same defaultBindingMode, so a binding that only
        /// reads values must state OneWay itself.
        /// </summary>
        public static readonly BindableProperty LiveLabelFontSizeProperty =
            BindableProperty.Create(
                propertyName: "LiveLabelFontSize",
                returnType: typeof(double),
                declaringType: typeof(ProfileImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );

        /// <summary>
        /// This property holds a Thickness rather than a double. XAML can set it from one, two or
        /// four comma-separated numbers through the Thickness type converter, for example "0,4" for
        /// zero left and right and four top and bottom.
        /// </summary>
        public static readonly BindableProperty LiveSectionMarginProperty =
            BindableProperty.Create(
                propertyName: "LiveSectionMargin",
                returnType: typeof(Thickness),
                declaringType: typeof(ProfileImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );

        public static readonly BindableProperty ProButtonSizeProperty =
            BindableProperty.Create(
                propertyName: "ProButtonSize",
                returnType: typeof(double),
                declaringType: typeof(ProfileImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );
        public static readonly BindableProperty ProSectionSizeProperty =
            BindableProperty.Create(
                propertyName: "ProSectionSize",
                returnType: typeof(double),
                declaringType: typeof(ProfileImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );

        public static readonly BindableProperty ProLabelWidthSizeProperty =
            BindableProperty.Create(
                propertyName: "ProLabelWidthSize",
                returnType: typeof(double),
                declaringType: typeof(ProfileImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );
        /// <summary>
        /// Typed as double, so a bound value must convert to double. The same rule holds for every
        /// property here except the Thickness margin.
        /// </summary>
        public static readonly BindableProperty ImageCornerRadiusProperty =
            BindableProperty.Create(
                propertyName: "ImageCornerRadius",
                returnType: typeof(double),
                declaringType: typeof(ProfileImage),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay
            );
    }
}
