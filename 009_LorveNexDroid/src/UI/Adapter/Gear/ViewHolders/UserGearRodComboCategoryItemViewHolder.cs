/*
 * Shows a rod combo category as its name over a hand-built column of UserGearRodComboItemView rows
 * instead of a nested list. The bound Items collection goes through the Items setter. That setter
 * clears the container and adds one row per combo, each wired to run that combo's command on
 * click. Rows are built only when Items is set.
 */
using Android.Views;
using Android.Widget;
using LorveNex.Droid.Views.Subviews;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using PelraRio.Common.ViewModels.ListItems;

namespace LorveNex.Droid.UI.Adapter.Gear.ViewHolders
{
    /// <summary>
    /// A rod combo category: its name over one row per combo, as UserGearTackleCategoryItemViewHolder
    /// does for tackle. Tapping a row runs its ItemSelectedCommand with the row's combo.
    /// </summary>
    public class UserGearRodComboCategoryItemViewHolder : MvxRecyclerViewHolder
    {
        readonly LinearLayout _itemsContainer;
        /// <summary>
        /// The collection last set; kept for the getter, while the rows on screen are separate
        /// views built from it.
        /// </summary>
        MvxObservableCollection<UserGearRodComboItemViewModel> _items;

        public UserGearRodComboCategoryItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            var categoryNameTextView = itemView.FindViewById<TextView>(Resource.Id.my_gear_rod_combo_category_item_name_textview);
            _itemsContainer = itemView.FindViewById<LinearLayout>(Resource.Id.my_gear_rod_combo_category_item_items_container);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<UserGearRodComboCategoryItemViewHolder, UserGearRodComboCategoryItemViewModel>();
                set.Bind(categoryNameTextView).To(vm => vm.CategoryName);
                // The binding targets this holder's Items instead of a view, so its setter can
                // build the rows.
                set.Bind(this).For(v => v.Items).To(vm => vm.Items);
                set.Apply();
            });
        }

        /// <summary>
        /// Each set redraws all rows.
        /// </summary>
        public MvxObservableCollection<UserGearRodComboItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                // Clearing comes first because the holder is reused. Without it, the previous
                // category's rows would stay above the new ones.
                _itemsContainer.RemoveAllViews();
                // A null collection leaves the category with no rows at all.
                if (value == null)
                    return;

                foreach (var item in value)
                {
                    // Each row is a new view made with the container's context. No row views are
                    // reused between sets.
                    var itemView = new UserGearRodComboItemView(_itemsContainer.Context);
                    itemView.SetContent(item);
                    // The lambda captures this iteration's item, so each row runs its own combo's
                    // command with that combo. With no command set, a tap does nothing.
                    itemView.Click += (sender, e) => item.ItemSelectedCommand?.Execute(item);
                    _itemsContainer.AddView(itemView);
                }
            }
        }
    }
}
