/*
 * Shows one virtual rod model in a selectable list, with its name, model number and a check image
 * that reflects whether the model is selected. Once a VirtualGearItemViewModel is the data
 * context, its IsSelected is bound to this holder's IsSelected, and the setter swaps the check
 * drawable.
 */
using Android.Widget;
using PelraRio.Common.ViewModels.ProductOnboarding.VirtualRod;
using LorveNex.Droid.Extensions;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.ProductOnboarding.ViewHolders
{
    public class VirtualRodModelViewHolder : MvxRecyclerViewHolder
    {
        private readonly ImageView _checkImageView;
        private readonly TextView _nameTextView;
        private readonly TextView _modelNumberTextView;
        private readonly Android.Content.Context _context;
        private bool _isSelected;

        public VirtualRodModelViewHolder(Android.Views.View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            // Kept for the drawable lookups in the IsSelected setter.
            _context = itemView.Context;
            _checkImageView = itemView.FindViewById<ImageView>(Resource.Id.item_check);
            _nameTextView = itemView.FindViewById<TextView>(2131232435);
            _modelNumberTextView = itemView.FindViewById<TextView>(Resource.Id.item_model_number);

            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<VirtualRodModelViewHolder, VirtualGearItemViewModel>();
                set.Bind(this).For(v => v.IsSelected).To(vm => vm.IsSelected);
                set.Bind(_nameTextView).To(vm => vm.Name);
                set.Bind(_modelNumberTextView).To(vm => vm.ModelNumber);
                set.Apply();
            });
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                // Looks the drawable up by resource name through an extension on the context:
                // "red_selection_check" when selected, "selection_unchecked" otherwise.
                _checkImageView.SetImageDrawable(_context.DrawableForName(value ? "red_selection_check" : "selection_unchecked"));
            }
        }
    }
}
