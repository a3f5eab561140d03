// Stand-in for OxyPlot.Xamarin.Android (PlotView) and OxyPlot.Xamarin.Forms.Platform.Android (PlotViewRenderer.Init):
// an Android view that shows a plot model. Plain: it keeps its model; nothing is drawn.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace OxyPlot.Xamarin.Android
{
    public class PlotView : global::Android.Views.View
    {
        public PlotView(Context context)
            : base(context)
        {
        }

        public PlotView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected PlotView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public PlotModel Model { get; set; }
    }
}

namespace OxyPlot.Xamarin.Forms.Platform.Android
{
    public static class PlotViewRenderer
    {
        /// <summary>Registers the Forms plot renderer; pages are not rendered here, so there is nothing to register.</summary>
        public static void Init()
        {
        }
    }
}
