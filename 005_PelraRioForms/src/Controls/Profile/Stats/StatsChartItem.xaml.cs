/*
 * Compiled XAML view for one stats chart entry; it logs, rather than rethrows, any exception
 * raised while refreshing its bindings.
 */
using PelraRio.Common.ViewModels.Profile.Stats;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Stats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatsChartItem : ContentView
    {
        public StatsChartItem()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // The exception is logged and swallowed, so a binding failure does not propagate to
            // the caller.
            try
            {
                base.OnBindingContextChanged();
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "StatsChartItem exception when updating its Data Bindings.");
            }
        }
    }
}
