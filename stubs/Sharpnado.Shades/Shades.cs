// Stand-in for Sharpnado.Shades: the initializer the app calls and the Shadows.CornerRadius value the
// bottom bar sets; there is no renderer to draw shadows.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.Shades")]

namespace Sharpnado.Shades
{
    public static class Initializer
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize(bool loggerEnable, bool debugLogEnable = false)
        {
            IsInitialized = true;
        }
    }

    public static class Shadows
    {
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.CreateAttached("CornerRadius", typeof(int), typeof(Shadows), 0);

        public static int GetCornerRadius(BindableObject view) => (int)view.GetValue(CornerRadiusProperty);

        public static void SetCornerRadius(BindableObject view, int value) => view.SetValue(CornerRadiusProperty, value);
    }
}
