/*
 * Renders one tackle category as a row holding a name label and a container of item views built in
 * code, not by a nested adapter. Binding to the category view model is set up when a DataContext
 * arrives, and it pushes the item collection into Items. Assigning Items redraws every child view
 * and subscribes to the collection. Later removals and appends then patch the container in place,
 * matching child views to items through the view id taken from each item's RecordId.
 */
using System.Collections.Specialized;
using System.Linq;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.ListItems;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;

namespace LorveNex.Droid.UI.Adapter.Gear.ViewHolders
{
    public class UserGearTackleCategoryItemViewHolder : MvxRecyclerViewHolder
    {
        readonly TextView _categoryNameTextView;
        readonly LinearLayout _itemsContainer;
        MvxObservableCollection<UserGearTackleItemViewModel> _items;

        public UserGearTackleCategoryItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _categoryNameTextView = itemView.FindViewById<TextView>(Resource.Id.categoryName);
            _itemsContainer = itemView.FindViewById<LinearLayout>(Resource.Id.itemsContainer);

            // DelayBind defers the bindings until a DataContext is set, since the holder is
            // created before any view model is known.
            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<UserGearTackleCategoryItemViewHolder, UserGearTackleCategoryItemViewModel>();

                bindingSet.Bind(_categoryNameTextView)
                    .To(vm => vm.CategoryName);

                // Binding to this holder's own Items property sends each new collection through
                // the setter below, which redraws and resubscribes.
                bindingSet.Bind(this)
                     .For(v => v.Items)
                     .To(vm => vm.Items);

                bindingSet.Apply();
            });
        }

        public MvxObservableCollection<UserGearTackleItemViewModel> Items
        {
            get => _items;
            set
            {
                if (_items != null)
                {
                    _items.CollectionChanged -= ItemsCollectionChanged;
                }

                _items = value;

                // Drawing runs before subscribing, so the container already reflects the new
                // collection before any change event can be handled.
                DrawItems();
                if (_items != null)
                {
                    _items.CollectionChanged += ItemsCollectionChanged;
                }
            }
        }

        void ClearItems()
        {
            _itemsContainer?.RemoveAllViews();
        }

        void DrawItems()
        {
            ClearItems();

            // A null or empty collection leaves the container empty after the clear above.
            if (Items?.Any() == true)
            {
                foreach (var item in Items)
                {
                    DrawItem(item);
                }
            }
        }

        void DrawItem(UserGearTackleItemViewModel item)
        {
            // Setting the view id from RecordId is what lets ItemsCollectionChanged find this view
            // again when the item is removed.
            var itemView = new UserGearTackleItemView(_itemsContainer.Context)
            {
                Id = (int)item.RecordId
            };

            itemView.SetContent(item);

            // The handler captures this item, so the click runs that item's command with the item
            // itself as the parameter.
            itemView.Click += (sender, e) =>
            {
                item.ItemSelectedCommand?.Execute(item);
            };

            _itemsContainer.AddView(itemView);
        }

        /// <summary>
        /// Only OldItems and NewItems are applied: removed views are looked up by id, new ones are
        /// appended at the end. A Reset, or new items placed anywhere but the end, redraws the
        /// whole list instead.
        /// </summary>
        void ItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // After adding 2 items to reach a count of 5, a start index of 3 equals 5 - 2 and
            // counts as an append; the same add at index 1 fails the test and redraws everything.
            if (e.Action == NotifyCollectionChangedAction.Reset
                || (e.NewItems != null && e.NewStartingIndex != _items.Count - e.NewItems.Count))
            {
                DrawItems();
                return;
            }

            if (e.OldItems != null)
            {
                foreach (UserGearTackleItemViewModel item in e.OldItems)
                {
                    // The lookup uses the same int cast of RecordId that DrawItem gave the view.
                    var gearItemView = _itemsContainer.FindViewById<UserGearTackleItemView>((int)item.RecordId);
                    _itemsContainer.RemoveView(gearItemView);
                }
            }

            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    DrawItem(item as UserGearTackleItemViewModel);
                }
            }
        }
    }
}
