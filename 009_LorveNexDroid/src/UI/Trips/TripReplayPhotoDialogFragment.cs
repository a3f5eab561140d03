/*
 * Dialog fragment that shows a single trip replay photo in a transparent, near-full-width window.
 * The window can be cancelled by touching outside it, and any cancellation runs the view model's
 * close command. The view is binding-inflated with a cached image view, downsampled to 400 by 400,
 * whose image stream is bound to the view model. Bindings are created in OnViewCreated and cleared
 * again in OnDestroyView.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using LorveNex.Droid.Extensions;
using PelraRio.Common.ViewModels.Photos;
using FFImageLoading.Cross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Location;

namespace LorveNex.Droid.UI.Trips
{
    [MvxDialogFragmentPresentation(AddToBackStack = true)]
    public class TripReplayPhotoDialogFragment : MvxDialogFragment<TripReplayPhotoViewModel>
    {
        /// <summary>
        /// Public parameterless constructor, which Android uses to re-create the fragment.
        /// </summary>
        public TripReplayPhotoDialogFragment()
        {}

        #region Parameters

        MvxCachedImageView _imageView;

        #endregion

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetStyle((int)DialogFragmentStyle.Normal, Resource.Style.TransparentDialogFragment);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (Dialog != null)
            {
                Dialog.SetCanceledOnTouchOutside(true);
            }
        }

        public override void OnResume()
        {
            base.OnResume();

            // Resizes windows. Needs to be called in onResume according to documentation
            if (Dialog != null)
            {
                // DisplayMetrics wraps a Java object, so the using block disposes of it once it
                // has been read.
                using (var displayMetrics = new DisplayMetrics())
                {
                    Activity.WindowManager.DefaultDisplay.GetMetrics(displayMetrics);
                    // Width is the screen width minus 50 px, so a 1080 px screen gives 1030 px.
                    // Height is a fixed 400 dp converted to pixels.
                    Dialog.Window.SetLayout(displayMetrics.WidthPixels - 50, (int)Context.PixelsFromDP(400));
                }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with no parent, and the returned view becomes the dialog's content.
            var view = this.BindingInflate(Resource.Layout.dialog_view_trip_photo, null);
            _imageView = view.FindViewById<MvxCachedImageView>(Resource.Id.imageView);

            _imageView.DownsampleWidth = 400;
            _imageView.DownsampleHeight = 400;

            return view;
        }

        public override void OnDestroyView()
        {
            this.ClearAllBindings();
            base.OnDestroyView();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var set = this.CreateBindingSet<TripReplayPhotoDialogFragment, TripReplayPhotoViewModel>();

            set.Bind(_imageView).For(v => v.ImageStream).To(vm => vm.ImageStream);

            set.Apply();
        }

        /// <summary>
        /// base.OnCancel is not called. Back presses and outside touches both end up running
        /// CloseCommand.
        /// </summary>
        public override void OnCancel(IDialogInterface dialog)
        {
            ViewModel.CloseCommand.Execute();
        }
    }
}
