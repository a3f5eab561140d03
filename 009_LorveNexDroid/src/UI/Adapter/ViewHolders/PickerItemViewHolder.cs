using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace LorveNex.Droid.UI.Adapter.ViewHolders
{
    /// <summary>
    /// Plain holder without bindings; the adapter sets the text directly through SetText.
    /// </summary>
    public class PickerItemViewHolder : RecyclerView.ViewHolder
    {
        private TextView _textView;

        public PickerItemViewHolder(View itemView) : base(itemView)
        {
            _textView = itemView.FindViewById<TextView>(Resource.Id.picker_item_text_view);
        }

        public void SetText(string text) => _textView.Text = text;

        /// <summary>
        /// The model this row was last bound to; null for the "Other" row.
        /// </summary>
        public object Item { get; set; }
    }
}
