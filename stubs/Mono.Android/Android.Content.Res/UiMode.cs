// Stand-in for Android.Content.Res.UiMode (Mono.Android): the UI mode bits of a configuration.
using System;

namespace Android.Content.Res
{
    [Flags]
    public enum UiMode
    {
        TypeNormal = 1,
        NightUndefined = 0,
        NightYes = 32,
        NightMask = 48,
    }
}
