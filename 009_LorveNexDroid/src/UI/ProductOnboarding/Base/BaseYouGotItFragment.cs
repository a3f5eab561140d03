/*
 * Adds a row of eleven small images along the bottom of the waypoint content area that
 * BaseWaypointContentFragment provides. It also overrides the base's header, details and content
 * animation hooks with empty bodies. OnCreateView lets the base build the layout first, so
 * ContentContainer exists before SetupLittleWaypoints adds the row.
 */
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using LorveNex.Droid.Extensions;
using MvvmCross.Plugin.Color.Platforms.Android;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;

namespace LorveNex.Droid.UI.ProductOnboarding.Base
{
    public class BaseYouGotItFragment<T> : BaseWaypointContentFragment<T> where T : BaseYouGotItViewModel
    {
        #region Constants

        protected override int WaypointResourceId => 2131165343;

        #endregion

        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            SetupLittleWaypoints();

            return view;
        }

        #endregion

        #region Overwritten Methods

        /// <summary>
        /// Left empty so the base implementation is bypassed for the header text.
        /// </summary>
        protected override void AnimateHeaderText()
        {
            return;
        }

        /// <summary>
        /// Left empty so the base implementation is bypassed for the details text.
        /// </summary>
        protected override void AnimateDetailsText()
        {
            return;
        }

        /// <summary>
        /// Left empty so the base implementation is bypassed for the content.
        /// </summary>
        protected override void AnimateContent()
        {
            return;
        }

        #endregion

        #region Setup Views

        private void SetupLittleWaypoints()
        {
            // Drawable ids are shown left to right in array order; adding or removing an entry
            // changes how many equal slots the row has.
            var images = new int[] {
                2131166039,
                2131166041,
                2131166043,
                2131166047,
                2131166049,
                2131166054,
                2131166061,
                2131166063,
                2131166067,
                2131166069,
                2131166075
            };

            // Zero sizes let the constraint set below decide the row's size.
            var imagesParams = new ConstraintLayout.LayoutParams(0, 0);
            var imagesContainer = new LinearLayout(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = imagesParams,
                Orientation = Orientation.Horizontal
            };
            // Each image gets a 20 px base width plus weight 1, so LinearLayout splits the
            // leftover width equally: with 11 images in a 1000 px row, each gets 20 + 780 / 11,
            // about 91 px, and MatchParent gives it the row's full height.
            foreach (var image in images) {
                var imageView = new ImageView(Context);
                imageView.LayoutParameters = new LinearLayout.LayoutParams(20, ViewGroup.LayoutParams.MatchParent) {
                    Weight = 1
                };

                imageView.SetScaleType(ImageView.ScaleType.FitCenter);
                imageView.SetImageDrawable(this.Resources.GetDrawable(image, null));

                imagesContainer.AddView(imageView);
            }

            ContentContainer.AddView(imagesContainer);

            // The row spans the container's width and 10 percent of its height, anchored 50 dp
            // above the container bottom with 20 dp side margins.
            using (var set = ContentContainer.GetNewConstraintSet())
            {
                set.Connect(imagesContainer.Id, (int)ConstraintSet.Left, ContentContainer.Id, (int)ConstraintSet.Left, (int)Context.PixelsFromDP(20));
                set.Connect(imagesContainer.Id, (int)ConstraintSet.Right, ContentContainer.Id, (int)ConstraintSet.Right, (int)Context.PixelsFromDP(20));
                set.Connect(imagesContainer.Id, (int)ConstraintSet.Bottom, ContentContainer.Id, (int)ConstraintSet.Bottom, (int)Context.PixelsFromDP(50));

                set.ConstrainDefaultWidth(imagesContainer.Id, 0);
                set.ConstrainDefaultHeight(imagesContainer.Id, 0);

                set.ConstrainPercentWidth(imagesContainer.Id, 1f);
                set.ConstrainPercentHeight(imagesContainer.Id, 0.1f);

                set.ApplyTo(ContentContainer);
            }
        }

        #endregion
    }
}
