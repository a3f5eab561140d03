// Stand-in for Xamarin.Forms' Android platform (PlatformEffect): the base of an Android effect, whose container and
// control are the native views of the element it is attached to. Plain: effects are not attached here.
namespace Xamarin.Forms.Platform.Android
{
    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
    {
    }
}
