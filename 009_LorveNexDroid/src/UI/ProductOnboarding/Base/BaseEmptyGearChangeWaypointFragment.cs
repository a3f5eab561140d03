/*
 * Adds two images over the waypoint layout that BaseWaypointContentFragment provides: a small
 * marker placed on top of the base's TripPathImage and a larger example image filling the space
 * below the base's WaypointImage. OnCreateView calls the base first because both images are
 * constrained against TripPathImage, WaypointImage and ContentContainer, which must already exist.
 * The WaypointResourceId override supplies the base with its resource id.
 */
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using AndroidX.ConstraintLayout.Widget;
using LorveNex.Droid.Extensions;

namespace LorveNex.Droid.UI.ProductOnboarding.Base
{
    public class BaseEmptyGearChangeWaypointFragment<T> : BaseWaypointContentFragment<T> where T : BaseEmptyGearChangeViewModel
    {
        #region Constants

        protected override int WaypointResourceId => 2131165478;

        #endregion

        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            SetupBullseyeWaypointImage();
            SetupExampleGearImage();

            return view;
        }

        #endregion

        #region Setup Views

        /// <summary>
        /// Left and right both attach to TripPathImage, so the marker is centered horizontally on
        /// the path image, and its bottom sits 5 dp above the path's top edge. It is sized at 10
        /// percent of the container in each direction, e.g. 108 px wide on a 1080 px wide
        /// container.
        /// </summary>
        private void SetupBullseyeWaypointImage()
        {
            var imageParams = new ConstraintLayout.LayoutParams(0, 0);
            var imageView = new ImageView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = imageParams
            };
            imageView.SetScaleType(ImageView.ScaleType.FitCenter);
            imageView.SetImageDrawable(this.Resources.GetDrawable(2131166045, null));
            ContentContainer.AddView(imageView);

            using (var set = ContentContainer.GetNewConstraintSet())
            {
                set.Connect(imageView.Id, (int)ConstraintSet.Left, TripPathImage.Id, (int)ConstraintSet.Left, 0);
                set.Connect(imageView.Id, (int)ConstraintSet.Right, TripPathImage.Id, (int)ConstraintSet.Right, 0);
                set.Connect(imageView.Id, (int)ConstraintSet.Bottom, TripPathImage.Id, (int)ConstraintSet.Top, (int)Context.PixelsFromDP(5));

                set.ConstrainDefaultWidth(imageView.Id, 0);
                set.ConstrainDefaultHeight(imageView.Id, 0);
                set.ConstrainPercentWidth(imageView.Id, 0.1f);
                set.ConstrainPercentHeight(imageView.Id, 0.1f);

                set.ApplyTo(ContentContainer);
            }

            // Moves the marker to the end of the container's child list so it draws above the path
            // image it overlaps.
            imageView.BringToFront();
        }

        /// <summary>
        /// Fills the box from 15 dp below WaypointImage down to 10 dp above the container bottom,
        /// with 10 dp side margins; FitCenter keeps the drawable's aspect ratio within that box.
        /// </summary>
        private void SetupExampleGearImage()
        {
            var imageParams = new ConstraintLayout.LayoutParams(0, 0);
            var imageView = new ImageView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = imageParams
            };
            imageView.SetScaleType(ImageView.ScaleType.FitCenter);
            imageView.SetImageDrawable(this.Resources.GetDrawable(2131165886, null));
            ContentContainer.AddView(imageView);

            using (var set = ContentContainer.GetNewConstraintSet())
            {
                set.Connect(imageView.Id, (int)ConstraintSet.Left, ContentContainer.Id, (int)ConstraintSet.Left, (int)Context.PixelsFromDP(10));
                set.Connect(imageView.Id, (int)ConstraintSet.Right, ContentContainer.Id, (int)ConstraintSet.Right, (int)Context.PixelsFromDP(10));
                set.Connect(imageView.Id, (int)ConstraintSet.Top, WaypointImage.Id, (int)ConstraintSet.Bottom, (int)Context.PixelsFromDP(15));
                set.Connect(imageView.Id, (int)ConstraintSet.Bottom, ContentContainer.Id, (int)ConstraintSet.Bottom, (int)Context.PixelsFromDP(10));
                set.ConstrainDefaultWidth(imageView.Id, 0);
                set.ConstrainDefaultHeight(imageView.Id, 0);

                set.ApplyTo(ContentContainer);
            }

            // Raised above siblings so any overlap with the base's images is drawn with this image
            // on top.
            imageView.BringToFront();
        }

        #endregion
    }
}
