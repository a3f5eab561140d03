/*
 * Hosts a compiled XAML chart view and logs any exception thrown while its bindings update after a
 * binding-context change.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelraRio.Forms.Controls.Profile.Stats
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StatsChartView : global::Xamarin.Forms.ContentView
	{
		public StatsChartView()
		{
			InitializeComponent();
		}
		
		protected override void OnBindingContextChanged()
		{
			try
			{
				base.OnBindingContextChanged();
			}
			catch (Exception e)
			{
				// Execution continues after logging without rethrowing, so the code that set the
				// BindingContext does not see the failure.
				LoggingService.LogException(e, "StatsChartView exception when updating its Data Bindings.");
			}
		}
	}
}
