/*
 * Hosts a compiled-XAML layout and logs, rather than rethrows, any exception raised while the base
 * class applies a new binding context.
 */
using PelraRio.Common.ViewModels.Profile.Stats;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Stats
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatsLureBreakdownView : ContentView
    {
        public StatsLureBreakdownView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            // The exception is swallowed after logging, so a failing binding update does not
            // propagate to whatever changed the binding context.
            try
            {
                base.OnBindingContextChanged();
            }
            catch (Exception e)
            {
                LoggingService.LogException(e, "StatsLureBreakdownView exception when updating its Data Bindings.", null);
            }
        }
    }
}
