/*
 * Displays a circular profile picture with a coloured ring, inflated from a layout into this frame
 * and bound to a ProfileImageViewModel once a data context arrives. The border colour and image
 * path flow from the view model through MvvmCross bindings onto the circle transformation and the
 * cached image view.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ValueConverters;
using PelraRio.Common.ViewModels.Profile;
using CrossCurrentActivity = Plugin.CurrentActivity.CrossCurrentActivity;
using MvvmCross.Binding.Attributes;
using MvvmCross.Binding.BindingContext;
using FFImageLoading.Cross;
using FFImageLoading.Transformations;
using MvvmCross.Base;

namespace LorveNex.Droid.Views.Subviews.Profile
{
    public class ProfileImageView : FrameLayout, IMvxBindingContextOwner
    {
        private MvxCachedImageView _imageView;
        private CircleTransformation _circleTransformation;

        public ProfileImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public void Initialize()
        {
            this.CreateBindingContext();

            // Inflates through the current activity's inflater and attaches the result to this
            // frame, so the returned view is this frame and the lookup below searches its new
            // children.
            var view = CrossCurrentActivity.Current.Activity.LayoutInflater.Inflate(Resource.Layout.ProfileImageView, this, true);
            _imageView = view.FindViewById<MvxCachedImageView>(Resource.Id.imageView);

            _circleTransformation = new CircleTransformation(16, "#f9b625");
            _imageView.Transformations.Add(_circleTransformation);
            _imageView.SetBackgroundColor(new Android.Graphics.Color(0, 0, 0, 0));
			
            // DelayBind postpones these bindings until DataContext is first set, so they are
            // created against a real ProfileImageViewModel.
            this.DelayBind(() =>
            {
                var set = this.CreateBindingSet<ProfileImageView, ProfileImageViewModel>();
                set.Bind(_circleTransformation).For(t => t.BorderHexColor).To(vm => vm.ColorPalette.BackgroundColor).WithConversion<ColorToStringConverter>();
                set.Bind(_imageView).For(v => v.ImagePath).To(vm => vm.ImagePath);
                set.Apply();
            });
        }

        [MvxSetToNullAfterBinding]
        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        public IMvxBindingContext BindingContext { get; set; }
    }
}
