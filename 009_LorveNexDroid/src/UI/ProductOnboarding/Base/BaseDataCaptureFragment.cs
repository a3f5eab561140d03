/*
 * Places a single image at the top of the content area of a data-capture screen built on
 * BaseContentFragment. OnCreateView runs the base first so ContentContainer exists, then
 * SetupContent adds the image and constrains it to the container. The HeaderFontSize override
 * changes the size the base uses for its header.
 */
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using AndroidX.ConstraintLayout.Widget;
using LorveNex.Droid.Extensions;

namespace LorveNex.Droid.UI.ProductOnboarding.Base
{
    public class BaseDataCaptureFragment<T> : BaseContentFragment<T> where T : BaseDataCaptureViewModel
    {
        #region UI Properties

        /// <summary>
        /// Has a private setter so subclasses can read the image once OnCreateView has created it,
        /// but cannot replace it.
        /// </summary>
        public ImageView ContentImageView { get; private set; }

        #endregion

        #region Constants

        /// <summary>
        /// Replaces the base's HeaderFontSize value with 50.
        /// </summary>
        protected override float HeaderFontSize => 50f;

        #endregion

        #region Lifecycle

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            SetupContent();

            return view;
        }

        #endregion

        #region Setup Views

        private void SetupContent()
        {
            // Both sizes are 0, so width and height come from the constraint set below.
            var imageParams = new ConstraintLayout.LayoutParams(0, 0);
            ContentImageView = new ImageView(Context)
            {
                Id = View.GenerateViewId(),
                LayoutParameters = imageParams
            };
            ContentImageView.SetScaleType(ImageView.ScaleType.FitCenter);
            ContentImageView.SetImageDrawable(this.Resources.GetDrawable(2131165884, null));
            ContentContainer.AddView(ContentImageView);

            using (var set = ContentContainer.GetNewConstraintSet())
            {
                set.Connect(ContentImageView.Id, (int)ConstraintSet.Left, ContentContainer.Id, (int)ConstraintSet.Left, 0);
                set.Connect(ContentImageView.Id, (int)ConstraintSet.Right, ContentContainer.Id, (int)ConstraintSet.Right, 0);
                set.Connect(ContentImageView.Id, (int)ConstraintSet.Top, ContentContainer.Id, (int)ConstraintSet.Top, (int)Context.PixelsFromDP(20));

                set.ConstrainDefaultWidth(ContentImageView.Id, 0);
                set.ConstrainDefaultHeight(ContentImageView.Id, 0);

                // The image takes the container's full width and 90 percent of its height,
                // starting 20 dp below the top; on a 1000 px tall container that is 900 px.
                set.ConstrainPercentWidth(ContentImageView.Id, 1f);
                set.ConstrainPercentHeight(ContentImageView.Id, 0.9f);

                set.ApplyTo(ContentContainer);
            }
        }

        #endregion
    }
}
