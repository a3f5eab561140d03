/*
 * Feeds an AdapterView from a fixed array of DataPointViewModel hours. Each row is reused, or
 * inflated from WeatherListHourlyItem, and then filled field by field in GetView. The weather
 * image is chosen by WeatherToolkitActivity.GetWeatherImageResource from the hour's icon name.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using LorveNex.Droid.Views.Fragments.Toolkit;
using PelraRio.Common.ViewModels.FishMode.Toolkit;

namespace LorveNex.Droid.UI.Adapter
{
    /// <summary>
    /// The hourly forecast rows: hour, temperature, the weather's image, wind speed and bearing.
    /// </summary>
    public class WeatherListHourlyAdapter : BaseAdapter<DataPointViewModel>
    {
        readonly Context _context;
        /// <summary>
        /// Held as passed, not copied; Count, the indexer and GetView all read it directly.
        /// </summary>
        readonly DataPointViewModel[] _items;
        readonly Activity _activity;

        public WeatherListHourlyAdapter(Context context, DataPointViewModel[] items, Activity activity)
        {
            _context = context;
            _items = items;
            _activity = activity;
        }

        public override DataPointViewModel this[int position] => _items[position];

        public override int Count => _items.Length;

        /// <summary>
        /// The position doubles as the row id, so an id stays tied to a row only while the array
        /// order is unchanged.
        /// </summary>
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = _items[position];
            // A recycled row gets every field written again, so nothing from another hour can
            // remain. The inflate uses false so the parent does not take the row twice.
            var view = convertView ?? _activity.LayoutInflater.Inflate(Resource.Layout.WeatherListHourlyItem, parent, false);

            view.FindViewById<TextView>(Resource.Id.weatherHourlyTimeTxt).Text = item.Hour;
            view.FindViewById<TextView>(Resource.Id.weatherHourlyTemperatureTxt).Text = item.AirTemp;
            // A null icon is passed as an empty string so the image lookup always receives a
            // string.
            view.FindViewById<ImageView>(Resource.Id.weatherHourlyImage).SetImageResource(WeatherToolkitActivity.GetWeatherImageResource(item.Icon ?? string.Empty));
            view.FindViewById<TextView>(Resource.Id.weatherHourlyWindSpeedTxt).Text = item.WindSpeed;
            view.FindViewById<TextView>(Resource.Id.weatherHourlyWindDirectionTxt).Text = item.WindBearing;
            return view;
        }
    }
}
