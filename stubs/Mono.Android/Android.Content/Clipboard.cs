// Stand-in for Android.Content's ClipboardManager and ClipData (Mono.Android): the clipboard. It keeps
// the clip the code sets (for the life of the process) and hands it back.
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
    [Register ("android/content/ClipboardManager", DoNotGenerateAcw = true)]
    public class ClipboardManager : Java.Lang.Object
    {
        internal static ClipboardManager Instance { get; } = new ClipboardManager ();

        ClipboardManager ()
        {
        }

        public virtual ClipData PrimaryClip { get; set; }
    }

    [Register ("android/content/ClipData", DoNotGenerateAcw = true)]
    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> items = new List<Item> ();

        ClipData (string label, Item item)
        {
            Label = label;
            items.Add (item);
        }

        internal string Label { get; }

        public Item GetItemAt (int index) => items[index];

        public static ClipData NewPlainText (string label, string text) => new ClipData (label, new Item (text));

        [Register ("android/content/ClipData$Item", DoNotGenerateAcw = true)]
        public class Item : Java.Lang.Object
        {
            public Item (string text)
            {
                Text = text;
            }

            public string Text { get; }
        }
    }
}
