/*
 * Binds a section header row whose DataContext is a plain string. The text view shows that string,
 * and DelayBind attaches the binding once the first string is assigned.
 */
using System;
using System.Linq.Expressions;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;

namespace LorveNex.Droid.UI.Adapter.ViewHolders
{
    public class SectionHeaderViewHolder : MvxRecyclerViewHolder
    {
        private readonly TextView _textView;

        public SectionHeaderViewHolder(View itemView, MvvmCross.Platforms.Android.Binding.BindingContext.IMvxAndroidBindingContext context) : base(itemView, context)
        {
            _textView = itemView.FindViewById<TextView>(Resource.Id.section_header_text_view);

            this.DelayBind(() =>
            {
                var bindingSet = this.CreateBindingSet<SectionHeaderViewHolder, String>();
                // Binding to vm => vm takes the whole DataContext, so the string itself becomes
                // the header text.
                bindingSet.Bind(_textView).To(vm => vm);
                bindingSet.Apply();
            });
        }
    }
}
