/*
 * Extends the picker adapter with an "Other" row at position 0 that raises CustomOptionClicked
 * instead of ItemClick. Every list item moves down one row, so item counts, lookups and binding
 * all shift their positions by one.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using LorveNex.Droid.UI.Adapter.ViewHolders;

namespace LorveNex.Droid.UI.Adapter
{
    public class PickerDialogWithCustomOptionAdapter<TModel> : PickerDialogAdapter<TModel>
    {
        public event EventHandler CustomOptionClicked;

        private void HandleCustomOptionClicked(object sender, EventArgs e)
            => CustomOptionClicked?.Invoke(this, EventArgs.Empty);

        public PickerDialogWithCustomOptionAdapter(
            IList<TModel> itemsSource,
            Func<TModel, string> displayNameFunc)
            : base(itemsSource, displayNameFunc)
        {
        }

        public override int ItemCount => base.ItemCount + 1;

        /// <summary>
        /// Example: the item at list index 2 is shown at row 3; a null or absent item gives 0, the
        /// "Other" row.
        /// </summary>
        public override int GetPositionOfItem(TModel item)
        {
            if (item is null) return 0;
            var position = Items.IndexOf(item);
            if (position == -1)
                return 0;
            return position + 1;

        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var pickerHolder = holder as PickerItemViewHolder;
            if (position == 0)
            {
                pickerHolder.SetText("Other");
                // Clearing Item makes the base click handler skip this row, so only
                // CustomOptionClicked fires.
                pickerHolder.Item = null;
                // Removing before adding keeps exactly one subscription when the same holder is
                // bound to row 0 more than once.
                pickerHolder.ItemView.Click -= HandleCustomOptionClicked;
                pickerHolder.ItemView.Click += HandleCustomOptionClicked;
            }
            else
            {
                // A recycled holder that last showed "Other" drops that handler, and position - 1
                // maps the row back to its list index.
                pickerHolder.ItemView.Click -= HandleCustomOptionClicked;
                base.OnBindViewHolder(holder, position - 1);
            }
        }
    }
}
