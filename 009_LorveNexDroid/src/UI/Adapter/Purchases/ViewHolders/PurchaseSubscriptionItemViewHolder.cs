/*
 * Renders one subscription offer: a color stripe, a description and an annual-billing option with
 * monthly and yearly price lines. Bindings push the pricing model, the commands and the billing
 * frequency into properties on the holder. The PricingModel setter builds styled price text, and
 * tapping the annual container sends a selection command with this item and annual billing. The
 * context passed in must be an Activity because the icon font is loaded from its assets.
 */
using System;
using System.Windows.Input;
using Android.App;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Products;
using PelraRio.Common.ViewModels.Purchasing.ListItems;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace LorveNex.Droid.UI.Adapter.Purchases.ViewHolders
{
    public class PurchaseSubscriptionItemViewHolder : MvxRecyclerViewHolder
    {
        private readonly Android.Views.View _colorStripeView;
        private readonly TextView _descriptionTextView;
        private readonly RelativeLayout _annualOptionContainer;
        private readonly TextView _annualPriceByMonthTextView;
        private readonly TextView _annualPriceByYearTextView;
        private readonly TextView _annualSubscriptionCheckBox;
        private readonly Android.Content.Context _context;
        /// <summary>
        /// Nullable, so an item with no billing frequency chosen can be represented.
        /// </summary>
        private SubscriptionBillingFrequency? _selectedSubscriptionBilling;
        private SubscriptionPricingModel _pricingModel;

        public PurchaseSubscriptionItemViewHolder(Android.Views.View itemView, IMvxAndroidBindingContext bindingContext, Android.Content.Context context) : base(itemView, bindingContext)
        {
            _context = context;

            // Cast to Activity for its Assets; any other context type makes this line throw during
            // construction.
            var fontAwesomeFont = Typeface.CreateFromAsset((_context as Activity).Assets, "FontAwesome5-Solid.otf");

            _colorStripeView = itemView.FindViewById<Android.Views.View>(Resource.Id.colorStripeView);
            _descriptionTextView = itemView.FindViewById<TextView>(Resource.Id.descriptionTextView);
            _annualOptionContainer = itemView.FindViewById<RelativeLayout>(Resource.Id.annualOptionContainer);
            _annualPriceByMonthTextView = itemView.FindViewById<TextView>(Resource.Id.annualPriceByMonthTextView);
            _annualPriceByYearTextView = itemView.FindViewById<TextView>(Resource.Id.annualPriceByYearTextView);
            _annualSubscriptionCheckBox = itemView.FindViewById<TextView>(Resource.Id.annualSubscriptionCheckBox);

            // The check box is a TextView drawn with the icon font, so its Text is shown as a
            // glyph from that font.
            _annualSubscriptionCheckBox.Typeface = fontAwesomeFont;
            _annualSubscriptionCheckBox.SetTextColor(new Color(93, 135, 230));
            
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<PurchaseSubscriptionItemViewHolder, MapSubscriptionItemViewModel>();

                set.Bind(_colorStripeView).For("BackgroundColor").To(vm => vm.Color).WithConversion("NativeColor");
                set.Bind(_descriptionTextView).To(vm => vm.Description);

                // Read once when the deferred bindings run, so the command parameter below is tied
                // to the view model present at that moment.
                var ms = BindingContext.DataContext as MapSubscriptionItemViewModel;

                // Every tap on the annual option sends this item and Annually as the selection.
                set.Bind(_annualOptionContainer).For("Click").To(vm => vm.SubscriptionSelectedCommand).CommandParameter(new PelraRio.Common.Models.CommandParameters.BillingFrequencySelectedCommandParameter(ms, SubscriptionBillingFrequency.Annually));

                set.Bind(this).For(v => v.PricingModel).To(vm => vm.PricingModel);
                set.Bind(this).For(v => v.SubscriptionSelectedCommand).To(vm => vm.SubscriptionSelectedCommand);
                set.Bind(this).For(v => v.SubscriptionPurchaseCommand).To(vm => vm.SubscriptionPurchaseCommand);
                set.Bind(this).For(v => v.SelectedSubscriptionBilling).To(vm => vm.BillingFrequency);
                
                set.Apply();
            });
        }

        public ICommand SubscriptionSelectedCommand { get; set; }
        public ICommand SubscriptionPurchaseCommand { get; set; }

        public SubscriptionBillingFrequency? SelectedSubscriptionBilling 
        { 
            get => _selectedSubscriptionBilling;
            set
            {
                _selectedSubscriptionBilling = value;

                // The same icon name is written for every value, including null; only the stored
                // frequency changes.
                _annualSubscriptionCheckBox.Text = "check-circle";
            } 
        }

        public SubscriptionPricingModel PricingModel 
        { 
            get => _pricingModel;
            set
            {
                _pricingModel = value;

                // A null model leaves the previous price text on screen and only clears the stored
                // value.
                if (value == null) return;

                // Splits a price string at its first '/': the part before it becomes bold at 20dp,
                // the rest normal at 14dp. The input must contain a '/'; both strings built below
                // do.
                Func<string, SpannableString> format = (input) =>
                {
                    SpannableString spannable;

                    var indexOf = input.IndexOf('/');

                    spannable = new SpannableString(input);
                    spannable.SetSpan(new StyleSpan(TypefaceStyle.Bold), 0, indexOf, SpanTypes.ExclusiveExclusive);
                    spannable.SetSpan(new AbsoluteSizeSpan(20, true), 0, indexOf, SpanTypes.ExclusiveExclusive);

                    spannable.SetSpan(new StyleSpan(TypefaceStyle.Normal), indexOf, input.Length, SpanTypes.ExclusiveExclusive);
                    spannable.SetSpan(new AbsoluteSizeSpan(14, true), indexOf, input.Length, SpanTypes.ExclusiveExclusive);

                    // Finds the second '*', where the footnote starts, and shrinks from there to
                    // the end to 10dp. In "$5.00/month*\n*Billed Annually" that is the '*' before
                    // "Billed". The yearly string has no asterisks, so the search returns -1 and
                    // no span is added.
                    var asteriskIndex = input.IndexOf('*', input.IndexOf('*') + 1);

                    if (asteriskIndex > -1)
                    {
                        spannable.SetSpan(new AbsoluteSizeSpan(10, true), asteriskIndex, input.Length, SpanTypes.ExclusiveExclusive);
                    }

                    return spannable;
                };

                var grayColor = new Color(99, 99, 99);

                // Monthly equivalent of the annual price. A yearly price of 60 gives
                // "$5.00/month*" with the footnote "*Billed Annually" on a second line.
                _annualPriceByMonthTextView.TextFormatted = format(string.Format("${0:F2}/month*\n*Billed Annually", value.PricePerYearAnnualSubscription / 12));
                _annualPriceByMonthTextView.SetTextColor(grayColor);

                // Same value as the full yearly figure, with the yearly savings in parentheses,
                // for example "$60.00/year (Save $12.00)".
                _annualPriceByYearTextView.TextFormatted = format(string.Format("${0:F2}/year (Save ${1:F2})", value.PricePerYearAnnualSubscription, value.SavingsPerYearOnAnnualSubscription));
                _annualPriceByYearTextView.SetTextColor(grayColor);
            }
        }
    }
}
