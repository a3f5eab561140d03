// Stand-in for Xamarin.Forms' Android platform (renderers): ExportRenderer, the element-changed arguments and the
// renderer bases the head derives from (PickerRenderer, SearchBarRenderer, SwipeViewRenderer). Plain: pages are not
// rendered here, so no renderer is attached to an element and its native Control stays unset.
using System;
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target)
            : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context)
            : base(context)
        {
        }

        public TElement Element { get; private set; }

        /// <summary>
        /// Nothing in this stub calls this, so overrides never run; on Android the renderer calls
        /// it when its element is set.
        /// </summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context)
            : base(context)
        {
        }

        public TNativeView Control { get; private set; }
    }

    public class PickerRenderer : ViewRenderer<Picker, EditText>
    {
        public PickerRenderer()
            : base(null)
        {
        }

        public PickerRenderer(Context context)
            : base(context)
        {
        }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, SearchView>
    {
        public SearchBarRenderer(Context context)
            : base(context)
        {
        }
    }

    public class SwipeViewRenderer : ViewRenderer<SwipeView, global::Android.Views.View>
    {
        public SwipeViewRenderer(Context context)
            : base(context)
        {
        }
    }
}
