/*
 * Displays one carousel page: an image, a header and a body text, filled from a
 * CarouselItemViewModel through bindings created as the layout is inflated.
 */
using Android.OS;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using LorveNex.Droid.Extensions;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Binding.BindingContext;
using Android.Widget;
using Android.Views;

namespace LorveNex.Droid.UI.ProductOnboarding.Base
{
    public class CarouselItemFragment : MvxFragment<CarouselItemViewModel>
    {
        private ImageView _imageView;
        private TextView _headerTextView;
        private TextView _bodyTextView;
        private string _imageResource;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // The base result is replaced by this inflated layout, which is the view the method
            // returns.
            view = inflater.Inflate(Resource.Layout.FragmentProductOnboardingCarouselItem, container, false);

            // Find elements.
            _imageView = view.FindViewById<ImageView>(Resource.Id.island);
            _headerTextView = view.FindViewById<TextView>(Resource.Id.title);
            _bodyTextView = view.FindViewById<TextView>(Resource.Id.info);

            // Set up bindings.
            var bindingSet = this.CreateBindingSet<CarouselItemFragment, CarouselItemViewModel>();
            bindingSet.Bind(this).For(v => v.ImageResource).To(vm => vm.ImageResource);
            bindingSet.Bind(_headerTextView).To(vm => vm.HeaderText);
            // The body goes through the HTMLText target rather than plain text.
            bindingSet.Bind(_bodyTextView).For("HTMLText").To(vm => vm.BodyText);

            bindingSet.Bind(_bodyTextView).For("TextColor").To(vm => vm.TextColor).WithConversion("NativeColor");
            // Both text views share the view model's TextColor, converted to a native colour.
            bindingSet.Bind(_headerTextView).For("TextColor").To(vm => vm.TextColor).WithConversion("NativeColor");

            bindingSet.Apply();

            return view;
        }

        public string ImageResource
        {
            get => _imageResource;
            set
            {
                _imageResource = value;

                // Blank names clear the image, and other names are resolved to a drawable through
                // DrawableForName; _imageView must already exist, so this only works after
                // OnCreateView.
                if (string.IsNullOrWhiteSpace(value))
                    _imageView.SetImageDrawable(null);
                else
                    _imageView.SetImageDrawable(this.Context.DrawableForName(value));
            }
        }
    }
}
