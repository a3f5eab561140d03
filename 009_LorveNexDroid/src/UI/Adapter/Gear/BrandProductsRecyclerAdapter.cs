/*
 * Shows product groups as a sectioned list: each group with a non-blank gear type name becomes a
 * section headed by that name, and its products become the rows. Assigning Items builds a
 * name-to-product-list dictionary and subscribes to the collection. Any later change to it
 * rebuilds the whole dictionary and refreshes everything. Section counts, row counts, item lookup
 * and binding all read that dictionary by position.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using PelraRio.Common.ViewModels.ListItems;
using LorveNex.Droid.UI.Adapter.ViewHolders;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.UI.Adapter.Gear
{
    public class BrandProductsRecyclerAdapter : SectionedRecyclerViewAdapter<ProductItemViewModel>
    {
        MvxObservableCollection<ProductGroupViewModel> _items;

        /// <summary>
        /// Maps each section header text to a snapshot of that group's products; it is null until a
        /// non-null Items is assigned.
        /// </summary>
        Dictionary<string, List<ProductItemViewModel>> _groupedItems { get; set; }

        public BrandProductsRecyclerAdapter(IMvxAndroidBindingContext bindingContext) : base(bindingContext)
        {
        }

        public override int NumbersOfSections()
        {
            // Before any Items assignment the dictionary is null, so the list reports zero
            // sections instead of throwing.
            return _groupedItems?.Keys?.Count ?? 0;
        }

        public override ProductItemViewModel GetItem(IndexPath indexPath)
        {
            // Picks the section by its position in the dictionary, then the row within it; a null
            // ItemIndex reads row 0, so with ItemIndex 2 in section 1 it returns the third product
            // of the second group.
            return _groupedItems.ElementAt(indexPath.SectionIndex).Value[indexPath.ItemIndex.GetValueOrDefault()];
        }

        public override void OnBindItemViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, IndexPath indexPath)
        {
            var item = GetItem(indexPath);

            (holder as ProductItemViewHolder).DataContext = item;
        }

        public override void OnBindSectionViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int section)
        {
            var group = _groupedItems.ElementAt(section);

            (holder as SectionHeaderViewHolder).DataContext = group.Key;
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateItemViewHolder(Android.Views.ViewGroup parent)
        {
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var view = context.BindingInflate(Resource.Layout.layout_itemproductdetail, parent, false);

            return new ProductItemViewHolder(view, context);
        }

        public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateSectionViewHolder(Android.Views.ViewGroup parent)
        {
            var context = new MvxAndroidBindingContext(parent.Context, BindingContext.LayoutInflaterHolder);

            var view = context.BindingInflate(Resource.Layout.layout_sectionheader_productitem, parent, false);

            return new SectionHeaderViewHolder(view, context);
        }

        public override int RowsInSection(int section)
        {
            // Resolves the section's key by position, the same way GetItem and
            // OnBindSectionViewHolder do, so section numbering stays consistent.
            var groupName = _groupedItems.Keys.ElementAt(section);

            return _groupedItems[groupName].Count();
        }

        void ItemSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change kind (add, remove, reset) rebuilds every section from scratch, so product
            // lists captured earlier are replaced, not patched.
            _groupedItems = Items.Where(i => !string.IsNullOrWhiteSpace(i.GearType?.Name))
                .ToDictionary(i => i.GearType.Name, i => i.Items.ToList());

            NotifyDataSetChanged();
        }

        public MvxObservableCollection<ProductGroupViewModel> Items
        {
            get => _items;
            set
            {
                // Detaching from the previous collection keeps its later changes from rebuilding
                // the dictionary after it has been swapped out.
                if (_items != null)
                {
                    _items.CollectionChanged -= ItemSourceCollectionChanged;
                }

                _items = value;

                if (_items != null)
                {
                    // Groups whose GearType or name is null or whitespace are dropped; two groups
                    // with the same name make ToDictionary throw.
                    _groupedItems = _items.Where(i => !string.IsNullOrWhiteSpace(i.GearType?.Name))
                        .ToDictionary(i => i.GearType.Name, i => i.Items.ToList());
                    _items.CollectionChanged += ItemSourceCollectionChanged;
                }

                NotifyDataSetChanged();
            }
        }
    }
}
