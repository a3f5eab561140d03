/*
 * Lists items in a picker dialog, showing each through a caller-supplied name function and raising
 * ItemClick with the clicked item. The click handler is attached once per holder when it is
 * created and reads whatever item was last bound, so a recycled holder reports its current item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using LorveNex.Droid.UI.Adapter.ViewHolders;

namespace LorveNex.Droid.UI.Adapter
{
    public class PickerDialogAdapter<TModel> : RecyclerView.Adapter
    {
        private readonly Func<TModel, string> _displayNameFunc;
        
        public event EventHandler<TModel> ItemClick;
        /// <summary>
        /// Kept as the list reference passed in and shared with subclasses, which index into it
        /// directly.
        /// </summary>
        protected readonly IList<TModel> Items;
        public override int ItemCount => Items.Count;

        /// <summary>
        /// A null or absent item gives 0, which callers cannot tell apart from an item really at
        /// the first row.
        /// </summary>
        public virtual int GetPositionOfItem(TModel item)
        {
            if (item is null) return 0;
            var position = Items.IndexOf(item);
            if (position == -1)
                return 0;
            return position;
        }

        public PickerDialogAdapter(IList<TModel> items, Func<TModel, string> displayNameFunc)
        {
            Items = items;
            _displayNameFunc = displayNameFunc;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = Items.ElementAt(position);

            // Assumes every holder is a PickerItemViewHolder, as OnCreateViewHolder builds.
            var pickerHolder = holder as PickerItemViewHolder;
            pickerHolder.SetText(_displayNameFunc(item));
            // The click handler is attached once per holder in OnCreateViewHolder and raises
            // ItemClick with the item bound here.
            pickerHolder.Item = item;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.listitem_picker, parent, false);
            var pickerHolder = new PickerItemViewHolder(view);
            pickerHolder.ItemView.Click += (sender, e) =>
            {
                // A holder whose Item is null raises nothing, which the custom option row relies
                // on.
                if (pickerHolder.Item is TModel item)
                    ItemClick?.Invoke(this, item);
            };
            return pickerHolder;
        }
    }
}
