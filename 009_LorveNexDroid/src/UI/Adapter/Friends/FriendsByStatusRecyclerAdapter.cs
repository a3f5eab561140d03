/*
 * Shows friends in a sectioned RecyclerView with one header per status group, then that group's
 * friends as full-width rows. Assigning Items flattens the group collection into a dictionary from
 * SectionName to a list of items. Section counts, row counts, item lookup and binding all index
 * into it by position. Any CollectionChanged on the group collection rebuilds the dictionary and
 * refreshes the whole list.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels.Friends;
using LorveNex.Droid.UI.Adapter.Friends.ViewHolders;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using Nito.Collections;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LorveNex.Droid.UI.Adapter.Friends
{
    public class FriendsByStatusRecyclerAdapter : SectionedRecyclerViewAdapter<FriendStatusItemViewModel>
    {
        MvxObservableCollection<FriendStatusGroupViewModel> _items;

        /// <summary>
        /// Section n is the n-th entry in this dictionary's enumeration. It is replaced as a whole
        /// on each rebuild.
        /// </summary>
        private Dictionary<string, List<FriendStatusItemViewModel>> _groupedItems { get; set; }

        public FriendsByStatusRecyclerAdapter (IMvxAndroidBindingContext bindingContext) : base (bindingContext)
        {
        }

        public override int NumbersOfSections ()
        {
            // Returns 0 while no Items collection has been assigned.
            return _groupedItems?.Keys?.Count ?? 0;
        }

        public override FriendStatusItemViewModel GetItem (IndexPath indexPath)
        {
            // Example: IndexPath(section 0, item 1) returns the second friend in the first group.
            // A null ItemIndex is treated as 0.
            var key = _groupedItems.ElementAt (indexPath.SectionIndex).Value;
            return key [indexPath.ItemIndex.GetValueOrDefault ()];
        }

        public override void OnBindItemViewHolder (AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            var item = GetItem (indexPath);

            (holder as FriendFullItemViewHolder).DataContext = item;
        }

        public override void OnBindSectionViewHolder (AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int section)
        {
            // The header's data context is the section name string, not a view model.
            var item = _groupedItems.ElementAt (section);

            (holder as UI.Adapter.ViewHolders.SectionHeaderViewHolder).DataContext = item.Key;

        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateItemViewHolder (ViewGroup parent)
        {
            // A fresh binding context per row keeps each holder's bindings separate.
            var bindingContext = new MvxAndroidBindingContext (parent.Context, BindingContext.LayoutInflaterHolder);
            var layoutId = LorveNex.Droid.Resource.Layout.item_friend_full;
            var view = bindingContext.BindingInflate (layoutId, parent, false);

            return new FriendFullItemViewHolder (view, bindingContext);
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateSectionViewHolder (ViewGroup parent)
        {
            var bindingContext = new MvxAndroidBindingContext (parent.Context, BindingContext.LayoutInflaterHolder);
            var layoutId = LorveNex.Droid.Resource.Layout.section_header;
            var view = bindingContext.BindingInflate (layoutId, parent, false);

            return new UI.Adapter.ViewHolders.SectionHeaderViewHolder (view, bindingContext);
        }

        /// <summary>
        /// Looks up the section's key by position, then reads that key's list count.
        /// </summary>
        public override int RowsInSection (int section)
        {
            var key = _groupedItems.ElementAt (section).Key;
            return _groupedItems [key].Count ();
        }

        public MvxObservableCollection<FriendStatusGroupViewModel> Items {
            get => _items;
            set {
                // Detaching from the previous collection keeps it from rebuilding this adapter
                // after it has been replaced.
                if (_items != null) {
                    _items.CollectionChanged -= ItemSourceCollectionChanged;
                }
                _items = value;
                if (_items != null) {
                    // Group names must be unique, since ToDictionary throws ArgumentException on a
                    // duplicate SectionName. ToList copies each group's items, so changes inside a
                    // group show only after the outer collection raises CollectionChanged.
                    _groupedItems = _items.ToDictionary (i => i.SectionName, i => i.Items.ToList ());

                    _items.CollectionChanged += ItemSourceCollectionChanged;
                }
                NotifyDataSetChanged ();
            }
        }

        void ItemSourceCollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
        {
            // The change details are ignored: every add, remove or reset rebuilds all sections and
            // redraws the whole list.
            _groupedItems = Items.ToDictionary (i => i.SectionName, i => i.Items.ToList ());

            NotifyDataSetChanged ();
        }
    }
}
