/*
 * Adds a waypoint image and a thin trip-path image to the content area of the content fragment and
 * positions both with constraint sets. The base OnCreateView must finish first so that
 * ContentContainer exists. The waypoint is created before the path because the path's bottom edge
 * is tied to the waypoint's. The path is added later and would draw over the waypoint, so
 * OnViewCreated brings the waypoint back to the front; subclasses only supply the waypoint
 * drawable.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using AndroidX.Core.Content.Resources;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using LorveNex.Droid.Extensions;

namespace LorveNex.Droid.UI.ProductOnboarding.Base
{
    public abstract class BaseWaypointContentFragment<T> : BaseContentFragment<T> where T : BaseContentViewModel
    {
        protected ImageView WaypointImage;
        protected ImageView TripPathImage;

        /// <summary>
        /// Drawable resource id for the waypoint picture, read once while the waypoint image is
        /// created.
        /// </summary>
        protected abstract int WaypointResourceId { get; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            SetupWaypointImage();
            SetupPathImage();

            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The path image was added to the container after the waypoint, so without this it
            // would draw on top of the waypoint where the two overlap.
            WaypointImage.BringToFront();
        }

        #region UI Setup

        private void SetupPathImage()
        {
            // Zero width and height mean match constraint in a ConstraintLayout, which leaves the
            // size to the constraint set below.
            var layoutParams = new ConstraintLayout.LayoutParams(0, 0);

            TripPathImage = new ImageView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams
            };
            TripPathImage.SetScaleType(ImageView.ScaleType.FitXy);
            TripPathImage.SetImageDrawable(ResourcesCompat.GetDrawable(Resources, Resource.Drawable.InitialOnBoardingPath, null));
            ContentContainer.AddView(TripPathImage);

            using (var constraintSet = ContentContainer.GetNewConstraintSet())
            {
                // Left edge on the container and bottom edge on the waypoint's bottom, so the line
                // runs from the left side to the waypoint's base; its width is requested as 50%
                // and its height as 5% of the container.
                constraintSet.Connect(TripPathImage.Id, (int)ConstraintSet.Left, ContentContainer.Id, (int)ConstraintSet.Left);
                constraintSet.Connect(TripPathImage.Id, (int)ConstraintSet.Bottom, WaypointImage.Id, (int)ConstraintSet.Bottom);
                constraintSet.ConstrainDefaultWidth(TripPathImage.Id, (int)ConstraintSet.MatchConstraintSpread);
                constraintSet.ConstrainDefaultHeight(TripPathImage.Id, (int)ConstraintSet.MatchConstraintSpread);
                constraintSet.ConstrainPercentWidth(TripPathImage.Id, 0.50f);
                constraintSet.ConstrainPercentHeight(TripPathImage.Id, 0.05f);

                constraintSet.ApplyTo(ContentContainer);
            }
        }

        private void SetupWaypointImage()
        {
            var layoutParams = new ConstraintLayout.LayoutParams(0, 0);

            WaypointImage = new ImageView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = layoutParams,
            };
            WaypointImage.SetScaleType(ImageView.ScaleType.FitCenter);
            WaypointImage.SetImageDrawable(ResourcesCompat.GetDrawable(Resources, WaypointResourceId, null));
            ContentContainer.AddView(WaypointImage);

            using (var constraintSet = ContentContainer.GetNewConstraintSet())
            {
                // Centered horizontally by tying both sides to the container and placed 60 dp
                // below its top; width and height are each requested at 25% of the container, so a
                // 400 px wide container gives a 100 px wide slot, and FitCenter keeps the
                // drawable's aspect ratio inside it.
                constraintSet.Connect(WaypointImage.Id, (int)ConstraintSet.Left, ContentContainer.Id, (int)ConstraintSet.Left);
                constraintSet.Connect(WaypointImage.Id, (int)ConstraintSet.Right, ContentContainer.Id, (int)ConstraintSet.Right);
                constraintSet.Connect(WaypointImage.Id, (int)ConstraintSet.Top, ContentContainer.Id, (int)ConstraintSet.Top, (int)Context.PixelsFromDP(60));
                constraintSet.ConstrainDefaultWidth(WaypointImage.Id, (int)ConstraintSet.MatchConstraint);
                constraintSet.ConstrainDefaultHeight(WaypointImage.Id, (int)ConstraintSet.MatchConstraint);
                constraintSet.ConstrainPercentWidth(WaypointImage.Id, 0.25f);
                constraintSet.ConstrainPercentHeight(WaypointImage.Id, 0.25f);

                constraintSet.ApplyTo(ContentContainer);
            }
        }
        #endregion
    }
}
