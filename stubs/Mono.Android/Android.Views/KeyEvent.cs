// Stand-in for Android.Views.KeyEvent (Mono.Android): a key press. No keyboard is here; an event keeps
// its action and key code.
using Android.Runtime;

namespace Android.Views
{
}
