/*
 * Shows challenges in a sectioned RecyclerView with one header per status group, then that group's
 * challenges. Assigning Items flattens the observable collection of groups into a dictionary from
 * SectionName to a list of items. NumbersOfSections, RowsInSection, GetItem and both bind methods
 * read that dictionary by position. A CollectionChanged event on the group collection rebuilds the
 * dictionary and refreshes the whole list.
 */
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels.Challenges;
using FFImageLoading;
using FFImageLoading.Transformations;
using LorveNex.Droid.UI.Challenges;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using Nito.Collections;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace LorveNex.Droid.UI.Adapter.Challenges
{
    public class ChallengesByStatusRecyclerAdapter : SectionedRecyclerViewAdapter<ChallengeListItemViewModel>
    {
        MvxObservableCollection<ChallengeStatusGroupViewModel> _items;

        /// <summary>
        /// Section n is the n-th entry in this dictionary's enumeration. It is replaced as a whole,
        /// never edited in place.
        /// </summary>
        private Dictionary<string, List<ChallengeListItemViewModel>> _groupedItems { get; set; }

        public ChallengesByStatusRecyclerAdapter (IMvxAndroidBindingContext bindingContext) : base (bindingContext)
        {
        }

        public override int NumbersOfSections ()
        {
            // Returns 0 until Items has been given a non-null collection, so an unset adapter
            // shows nothing.
            return _groupedItems?.Keys?.Count ?? 0;
        }

        public override ChallengeListItemViewModel GetItem (IndexPath indexPath)
        {
            // Example: IndexPath(section 1, item 2) takes the second entry's list and returns its
            // third element. A null ItemIndex falls back to 0.
            var key = _groupedItems.ElementAt (indexPath.SectionIndex).Value;
            return key [indexPath.ItemIndex.GetValueOrDefault ()];
        }

        public override void OnBindItemViewHolder (RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            var item = GetItem (indexPath);

            (holder as ChallengeListItemViewHolder).DataContext = item;
        }

        public override void OnBindSectionViewHolder (RecyclerView.ViewHolder holder, int section)
        {
            // A section header binds only to the group's SectionName, which is the dictionary key.
            var item = _groupedItems.ElementAt (section);

            (holder as UI.Adapter.ViewHolders.SectionHeaderViewHolder).DataContext = item.Key;
        }

        public override RecyclerView.ViewHolder OnCreateItemViewHolder (ViewGroup parent)
        {
            var bindingContext = new MvxAndroidBindingContext (parent.Context, BindingContext.LayoutInflaterHolder);
            var layoutId = LorveNex.Droid.Resource.Layout.item_challenge_list;
            var view = bindingContext.BindingInflate (layoutId, parent, false);

            return new ChallengeListItemViewHolder (view, bindingContext);
        }

        public override RecyclerView.ViewHolder OnCreateSectionViewHolder (ViewGroup parent)
        {
            var bindingContext = new MvxAndroidBindingContext (parent.Context, BindingContext.LayoutInflaterHolder);
            var layoutId = LorveNex.Droid.Resource.Layout.section_header;
            var view = bindingContext.BindingInflate (layoutId, parent, false);

            return new UI.Adapter.ViewHolders.SectionHeaderViewHolder (view, bindingContext);
        }

        public override int RowsInSection (int section)
        {
            // Resolves the section's key by position, then looks its list up again by that key.
            var key = _groupedItems.ElementAt (section).Key;
            return _groupedItems [key].Count ();
        }

        public MvxObservableCollection<ChallengeStatusGroupViewModel> Items {
            get => _items;
            set {
                // The handler is removed from the old collection first, so a replaced collection
                // can no longer trigger rebuilds.
                if (_items != null) {
                    _items.CollectionChanged -= ItemSourceCollectionChanged;
                }
                _items = value;
                if (_items != null) {
                    // SectionName must be unique across groups because ToDictionary throws
                    // ArgumentException on a duplicate key. ToList takes a snapshot of each
                    // group's items, so the adapter only sees changes when the outer collection
                    // raises CollectionChanged.
                    _groupedItems = _items.ToDictionary (i => i.SectionName, i => i.Items.ToList ());

                    _items.CollectionChanged += ItemSourceCollectionChanged;
                }
                NotifyDataSetChanged ();
            }
        }

        void ItemSourceCollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
        {
            // The event arguments are ignored. The whole dictionary is rebuilt from Items and then
            // fully refreshed, whatever the kind of change.
            _groupedItems = Items.ToDictionary (i => i.SectionName, i => i.Items.ToList ());

            NotifyDataSetChanged ();
        }
    }
}
