// Stand-in for Android.Content.Res.AssetManager (Mono.Android): the app's bundled assets. No APK is
// installed here, so no asset is found: opening one throws FileNotFoundException, as Android does
// for an asset that is not there.
using System.IO;
using Android.Runtime;

namespace Android.Content.Res
{
    [Register ("android/content/res/AssetManager", DoNotGenerateAcw = true)]
    public sealed class AssetManager : Java.Lang.Object
    {
        internal AssetManager ()
        {
        }

        public Stream Open (string fileName) => throw new FileNotFoundException (fileName);
    }
}
