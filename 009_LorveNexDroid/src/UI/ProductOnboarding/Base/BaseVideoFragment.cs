/*
 * Shows a single full-screen onboarding video. A black backdrop and a centred VideoView are added
 * to the outer container, and the close button is hidden. The view model supplies the URL, the
 * autoplay flag, and commands for completion and failure. A loading progress view is shown in
 * OnStart. It is hidden when a prepared video starts in autoplay mode or when the view is
 * destroyed; with AutoPlay false it stays visible until then.
 */
using System;
using System.Windows.Input;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using PelraRio.Common.ViewModels.ProductOnboarding.Base;
using MvvmCross.Binding.BindingContext;

namespace LorveNex.Droid.UI.ProductOnboarding.Base
{
    public class BaseVideoFragment<T> : BaseProductOnboardingFragment<T>
        where T: BaseVideoViewModel
    {
        protected VideoView VideoView;
        private View _fauxBackgroundView;
        private string _videoUrl;

        public bool AutoPlay { get; set; }
        public ICommand VideoPlaybackCompletedCommand { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var baseView = base.OnCreateView(inflater, container, savedInstanceState);

            SetupFauxBackground();
            SetupVideoView();

            CloseButton.Visibility = ViewStates.Gone;

            return baseView;
        }

        public override void OnStart()
        {
            base.OnStart();

            this.ActivityBase.ShowProgressView("Loading video", "one moment");
            VideoView.RequestFocus();
            // Places the video surface above the window so other views in the layout do not cover
            // it.
            VideoView.SetZOrderOnTop(true);
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            this.ActivityBase.HideProgressView();

            // Unsubscribes the handler added in SetupVideoView; the null check covers teardown
            // before a VideoView was created.
            if (VideoView != null)
                VideoView.Prepared -= OnPrepared;
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            BindingSet.Bind(this).For(v => v.AutoPlay).To(vm => vm.AutoPlay);
            BindingSet.Bind(this).For(v => v.VideoUrl).To(vm => vm.VideoUrl);
            BindingSet.Bind(this).For(v => v.VideoPlaybackCompletedCommand).To(vm => vm.VideoPlaybackCompletedCommand);


            // The completion command is bound twice: to the fragment property above and directly
            // to the VideoView's Completion event here.
            BindingSet.Bind(VideoView).For("Completion").To(vm => vm.VideoPlaybackCompletedCommand);
            BindingSet.Bind(VideoView).For("Error").To(vm => vm.VideoFailedToPlayCommand);

            return true;
        }

        private void SetupFauxBackground()
        {
            var layoutParams = new RelativeLayout.LayoutParams(-1, -1);

            _fauxBackgroundView = new View(this.Context) { LayoutParameters = layoutParams };
            _fauxBackgroundView.SetBackgroundColor(Color.Black);
            // Added before the VideoView, so it lies beneath it and fills whatever area the video
            // leaves uncovered.
            OuterViewContainer.AddView(_fauxBackgroundView);
        }

        private void SetupVideoView()
        {
            // Fixed 2000-pixel width with full height; because it is centred, any width beyond the
            // container overflows equally on both sides.
            var layoutParams = new RelativeLayout.LayoutParams(2000, -1);
            layoutParams.AddRule(LayoutRules.CenterHorizontal);
            layoutParams.AddRule(LayoutRules.CenterVertical);

            VideoView = new VideoView(this.Context) { LayoutParameters = layoutParams };
            VideoView.Prepared += OnPrepared;
            OuterViewContainer.AddView(VideoView);
        }

        private void OnPrepared(object sender, EventArgs e)
        {
            // Without AutoPlay nothing starts playback here and the progress view stays shown.
            if (AutoPlay)
            {
                this.ActivityBase.HideProgressView();

                VideoView.SeekTo(0);
                VideoView.Start();
            }
        }

        #region Properties
        public string VideoUrl
        {
            get => _videoUrl;
            set
            {
                _videoUrl = value;

                // Null or blank URLs are stored but not sent to the VideoView, so any earlier
                // source stays loaded; the setter assumes VideoView already exists.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    var uri = Android.Net.Uri.Parse(value);
                    VideoView.SetVideoURI(uri);
                }
            }
        }
        #endregion
    }
}
