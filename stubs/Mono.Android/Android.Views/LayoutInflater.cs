// Stand-in for Android.Views.LayoutInflater (Mono.Android): turns a layout resource into views. The
// layouts are not compiled into views here, so inflating gives an empty FrameLayout that carries the
// layout's id (attached to the root when asked), and the code's lookups inside it find nothing.
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    [Register ("android/view/LayoutInflater", DoNotGenerateAcw = true)]
    public class LayoutInflater : Java.Lang.Object
    {
        protected LayoutInflater (Context context)
        {
            Context = context;
        }

        internal Context Context { get; }

        public static LayoutInflater From (Context context) => new LayoutInflater (context);

        public virtual View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

        public virtual View Inflate (int resource, ViewGroup root, bool attachToRoot)
        {
            var view = new Android.Widget.FrameLayout (Context) { LayoutResource = resource };
            if (attachToRoot && root != null) {
                root.AddView (view);
                return root;
            }
            return view;
        }
    }
}
