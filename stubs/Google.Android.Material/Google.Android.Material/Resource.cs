// Stand-in for Google.Android.Material.Resource (Material Components): the library's resource ids that the
// code names. As in a Xamarin library, the values are the app's own ids for these names: the value here
// is the one the head's Resource class declares for the same name.
namespace Google.Android.Material
{
    public partial class Resource
    {
        public partial class Id
        {
            public static int design_bottom_sheet = 2131231317;
        }
    }
}
