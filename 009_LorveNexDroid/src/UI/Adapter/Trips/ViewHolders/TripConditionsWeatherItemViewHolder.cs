/*
 * Reuses GraphViewHolder for BaseWeatherGraphViewModel items and supplies only the id of the plot
 * view in this row's layout. The holder adds no bindings of its own.
 */
using Android.Views;
using LorveNex.Droid.UI.Adapter.ViewHolders;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Common.ViewModels.Weather;

namespace LorveNex.Droid.UI.Adapter.Trips.ViewHolders
{
    /// <summary>
    /// One weather chart of a trip's conditions.
    /// </summary>
    public class TripConditionsWeatherItemViewHolder : GraphViewHolder<BaseWeatherGraphViewModel>
    {
        public TripConditionsWeatherItemViewHolder(View itemView, IMvxAndroidBindingContext bindingContext)
            : base(itemView, bindingContext, Resource.Id.trip_conditions_weather_item_plotview)
        {
        }
    }
}
