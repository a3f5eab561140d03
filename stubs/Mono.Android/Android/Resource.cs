// Stand-in for Android.Resource (Mono.Android): the ids of the Android platform's own resources that the
// code names. Their values are the platform's public ids, as Debian's android-framework-res lists them
// (aapt dump resources framework-res.apk).
namespace Android
{
    public sealed class Resource
    {
        Resource ()
        {
        }

        public sealed class Attribute
        {
            Attribute ()
            {
            }

            public const int ProgressBarStyle = 0x01010077;
            public const int ProgressBarStyleHorizontal = 0x01010078;
        }

        public sealed class Id
        {
            Id ()
            {
            }

            public const int Text1 = 0x01020014;
            public const int Text2 = 0x01020015;
        }

        public sealed class Layout
        {
            Layout ()
            {
            }

            public const int SimpleListItem2 = 0x01090004;
        }
    }
}
