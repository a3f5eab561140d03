using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

namespace LorveNex.Example
{
    /// <summary>The head's views as their own code builds them: what their lifecycle throws, the rows of their lists, a tap on a row.</summary>
    public sealed partial class AppHost
    {
        /// <summary>An exception of a view's lifecycle code is shown, as a crash would be.</summary>
        void WatchViews()
            => Presenter.ViewFailed += (view, e) =>
            {
                e = e.GetBaseException();
                Console.WriteLine($"view failed: {view.GetType().Name}: {e}");
                lock (_notices)
                    _notices.Add($"view failed: {view.GetType().Name}: {e.GetType().Name}: {e.Message} ({e.TargetSite?.DeclaringType?.Name}.{e.TargetSite?.Name})");
            };
    }
}
