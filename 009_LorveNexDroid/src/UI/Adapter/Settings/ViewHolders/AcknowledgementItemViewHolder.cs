using Android.Content;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace LorveNex.Droid.UI.Adapter.Settings.ViewHolders
{
    public class AcknowledgementItemViewHolder : MvxRecyclerViewHolder
    {
        private TextView _nameTextView = null;
        private TextView _licenseTextView = null;
        private TextView _copyrightTextView = null;

        public AcknowledgementItemViewHolder(View itemView, IMvxAndroidBindingContext context)
            : base(itemView, context)
        {
            _nameTextView = itemView.FindViewById<TextView>(Resource.Id.libraryNameTextView);
            _licenseTextView = itemView.FindViewById<TextView>(Resource.Id.licenseTypeTextView);
            _copyrightTextView = itemView.FindViewById<TextView>(Resource.Id.copyrightTextView);

            // Runs once a data context of type AcknowledgementItemViewModel is attached. Plain
            // text bindings update the views when those properties change.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<AcknowledgementItemViewHolder, AcknowledgementItemViewModel>();

                set.Bind(_nameTextView).To(vm => vm.LibraryName);
                set.Bind(_licenseTextView).To(vm => vm.LicenseType);
                set.Bind(_copyrightTextView).To(vm => vm.CopyrightText);

                set.Apply();
            });
        }
    }
}
