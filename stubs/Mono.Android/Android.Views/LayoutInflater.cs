// Stand-in for Android.Views.LayoutInflater (Mono.Android): turns a layout resource into views. As Android
// does, it reads the app's layout file (the head embeds Resources/layout/*.xml as "layout/<name>.xml"; the
// layout's name is the one the app's Resource.Layout gives the id) and makes a view of each element's class
// (a framework name such as TextView, or a full class name, matched without regard to case), with the id its
// android:id names in the app's Resource.Id and its parent's kind of layout parameters (width and height), children
// added in order; the view's constructor gets the element's attributes (so does OnCreateView, through which an
// inflater of its own, such as MvvmCross's, makes each view). Nothing is drawn and no other attribute is read here.
// Android's two-line list item has its two text views; a layout the app ships no file for gives an empty FrameLayout
// carrying the layout's id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    [Register ("android/view/LayoutInflater", DoNotGenerateAcw = true)]
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type> (StringComparer.OrdinalIgnoreCase);

        protected LayoutInflater (Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From (Context context) => new LayoutInflater (context);

        public virtual View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

        public virtual View Inflate (int resource, ViewGroup root, bool attachToRoot)
        {
            var layout = Layout (resource);
            var view = layout != null ? Build (layout) : resource == Android.Resource.Layout.SimpleListItem2 ? TwoLines () : new Android.Widget.FrameLayout (Context);
            view.LayoutResource = resource;
            if (attachToRoot && root != null) {
                root.AddView (view);
                return root;
            }
            return view;
        }

        /// <summary>The app's Resource class (in the assembly of the application), whose nested Layout and Id name the resources.</summary>
        internal static Type AppResource (string nested)
            => Android.App.Application.Context?.GetType ().Assembly.GetTypes ().FirstOrDefault (t => t.Name == nested && t.DeclaringType?.Name == "Resource" && t.DeclaringType.DeclaringType == null);

        internal static string NameOf (Type resources, int id)
            => resources?.GetFields (BindingFlags.Public | BindingFlags.Static).FirstOrDefault (f => f.IsLiteral && f.FieldType == typeof (int) && (int) f.GetRawConstantValue () == id)?.Name;

        static XElement Layout (int resource)
        {
            var name = NameOf (AppResource ("Layout"), resource);
            if (name == null)
                return null;
            using (var stream = Android.App.Application.Context.GetType ().Assembly.GetManifestResourceStream ("layout/" + name + ".xml"))
                return stream == null ? null : XDocument.Load (stream).Root;
        }

        /// <summary>Android's own two-line list item: text1 above text2.</summary>
        View TwoLines ()
        {
            var item = new Android.Widget.LinearLayout (Context);
            item.AddView (new Android.Widget.TextView (Context) { Id = Android.Resource.Id.Text1 });
            item.AddView (new Android.Widget.TextView (Context) { Id = Android.Resource.Id.Text2 });
            return item;
        }

        /// <summary>The view of the class an element names, made with its attributes.</summary>
        protected virtual View OnCreateView (View parent, string name, IAttributeSet attrs)
        {
            var type = TypeOf (name);
            return (View) (type.GetConstructor (new[] { typeof (Context), typeof (IAttributeSet) }) != null
                ? Activator.CreateInstance (type, Context, attrs)
                : Activator.CreateInstance (type, Context));
        }

        View Build (XElement element, View parent = null)
        {
            var view = OnCreateView (parent, element.Name.LocalName, new ElementAttributes (element));
            var id = (string) element.Attribute (AndroidNs + "id");
            if (id != null && id.Contains ("/")) {
                var field = AppResource ("Id")?.GetField (id.Substring (id.IndexOf ('/') + 1), BindingFlags.Public | BindingFlags.Static);
                if (field != null)
                    view.Id = (int) field.GetValue (null);
            }
            foreach (var child in element.Elements ()) {
                var childView = Build (child, view);
                childView.LayoutParameters = LayoutParamsOf (view.GetType (), child) ?? childView.LayoutParameters;
                ((ViewGroup) view).AddView (childView);
            }
            return view;
        }

        /// <summary>As Android's inflater does, a child gets its parent's kind of layout parameters (the parent class's nested LayoutParams) with its width and height.</summary>
        static ViewGroup.LayoutParams LayoutParamsOf (Type parent, XElement child)
        {
            int Size (string name) => (string) child.Attribute (AndroidNs + name) == "wrap_content" ? ViewGroup.LayoutParams.WrapContent : ViewGroup.LayoutParams.MatchParent;
            for (var type = parent; type != null; type = type.BaseType) {
                var kind = type.GetNestedType ("LayoutParams");
                if (kind != null && typeof (ViewGroup.LayoutParams).IsAssignableFrom (kind) && kind.GetConstructor (new[] { typeof (int), typeof (int) }) != null)
                    return (ViewGroup.LayoutParams) Activator.CreateInstance (kind, Size ("layout_width"), Size ("layout_height"));
            }
            return null;
        }

        /// <summary>The class an element names: a framework view (its AppCompat kind where one is loaded, as the app's AppCompat
        /// activities inflate it; else Android.Widget, Android.Views), else the view class of that full name.</summary>
        static Type TypeOf (string name)
        {
            lock (types) {
                if (types.TryGetValue (name, out var known))
                    return known;
                var views = AppDomain.CurrentDomain.GetAssemblies ().SelectMany (Loadable).Where (t => typeof (View).IsAssignableFrom (t) && !t.IsAbstract);
                var found = name.Contains (".")
                    ? views.FirstOrDefault (t => string.Equals (t.FullName, name, StringComparison.OrdinalIgnoreCase))
                      ?? views.FirstOrDefault (t => name.EndsWith ("." + t.Name, StringComparison.Ordinal) && t.Namespace != null
                                                    && name.Replace ("com.", string.Empty).StartsWith (t.Namespace, StringComparison.OrdinalIgnoreCase))
                    : views.FirstOrDefault (t => t.FullName == "AndroidX.AppCompat.Widget.AppCompat" + name)
                      ?? typeof (View).Assembly.GetType ("Android.Widget." + name) ?? typeof (View).Assembly.GetType ("Android.Views." + name);
                return types[name] = found ?? throw new InflateException ("Binary XML file: Error inflating class " + name);
            }
        }

        static IEnumerable<Type> Loadable (Assembly assembly)
        {
            try {
                return assembly.GetTypes ();
            } catch (ReflectionTypeLoadException e) {
                return e.Types.Where (t => t != null);
            }
        }
    }

    /// <summary>A layout element's attributes; a reference ("@layout/name") is the id the app's Resource gives that name.</summary>
    sealed class ElementAttributes : Java.Lang.Object, IAttributeSet
    {
        readonly XElement element;

        internal ElementAttributes (XElement element)
        {
            this.element = element;
        }

        public string GetAttributeValue (string namespaceURI, string name) => (string) element.Attribute (XName.Get (name, namespaceURI ?? string.Empty));

        public int GetAttributeResourceValue (string namespaceURI, string attribute, int defaultValue)
        {
            var value = GetAttributeValue (namespaceURI, attribute);
            var slash = value?.StartsWith ("@") == true ? value.IndexOf ('/') : -1;
            var field = slash < 2 ? null : LayoutInflater.AppResource (char.ToUpperInvariant (value[1]) + value.Substring (2, slash - 2))
                ?.GetField (value.Substring (slash + 1), BindingFlags.Public | BindingFlags.Static);
            return field == null ? defaultValue : (int) field.GetValue (null);
        }
    }

    [Register ("android/view/InflateException", DoNotGenerateAcw = true)]
    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException (string message)
            : base (message)
        {
        }
    }
}
