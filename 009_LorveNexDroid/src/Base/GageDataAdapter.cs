/*
 * Fills a ListView from a list of GageDataItemViewModel, reusing recycled row views and writing
 * Title and Value into the two text lines.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace LorveNex.Droid.Base
{
    /// <summary>
    /// The gage readings as two-line rows: the reading's title over its value.
    /// </summary>
    public class GageDataAdapter : BaseAdapter<GageDataItemViewModel>
    {
        readonly Context _context;
        /// <summary>
        /// The caller's list, kept by reference: later changes to it show up in Count and GetView.
        /// </summary>
        readonly List<GageDataItemViewModel> _items;

        public GageDataAdapter(Context context, List<GageDataItemViewModel> items)
        {
            _context = context;
            _items = items;
        }

        public override GageDataItemViewModel this[int position] => _items[position];

        public override int Count => _items.Count;

        /// <summary>
        /// The id is the position itself, so ids are not stable when items move.
        /// </summary>
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // Reuses the recycled view when one is given; attachToRoot is false because the list
            // adds the row itself.
            var view = convertView ?? LayoutInflater.From(_context).Inflate(Android.Resource.Layout.SimpleListItem2, parent, false);
            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = _items[position].Title;
            view.FindViewById<TextView>(Android.Resource.Id.Text2).Text = _items[position].Value;
            return view;
        }
    }
}
