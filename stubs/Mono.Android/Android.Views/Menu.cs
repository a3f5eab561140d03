// Stand-in for Android.Views' IMenu and IMenuItem (Mono.Android): an options menu and its items.
using Android.Runtime;

namespace Android.Views
{
}
