/*
 * Shows one gear kind to add by turning the bound GearType enum into display text through
 * GetDescription. The binding writes this holder's own GearType property, and that property's
 * setter updates the label.
 */
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.ViewModels.ListItems;

namespace LorveNex.Droid.UI.Adapter.Gear.ViewHolders
{
    /// <summary>
    /// One kind of gear to add, shown by its display name, e.g. "Rod Combos".
    /// </summary>
    public class AddGearItemViewHolder : MvxRecyclerViewHolder
    {
        readonly TextView _nameTextView;
        /// <summary>
        /// Holds the last bound kind so the getter can return it; the label text is derived from
        /// it.
        /// </summary>
        GearType _gearType;

        public AddGearItemViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.add_gear_list_item_name_textview);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<AddGearItemViewHolder, AddGearItemViewModel>();
                // The binding targets this holder instead of the TextView so the setter can turn
                // the enum into text first.
                set.Bind(this).For(v => v.GearType).To(vm => vm.GearType);
                set.Apply();
            });
        }

        public GearType GearType
        {
            get => _gearType;
            set
            {
                _gearType = value;
                // The text is rewritten on every set, so a recycled row never keeps the previous
                // kind's name.
                _nameTextView.Text = value.GetDescription();
            }
        }
    }
}
