/*
 * Shows the Bullseye edit-waypoint step with a tappable waypoint image that pulses while the
 * fragment is started. OnStart waits 250 ms and then begins a scale pulse. The end of each pulse
 * schedules the next one, so the pulses form a chain. OnStop cancels the running animator and
 * bumps a generation counter, so a start that is still waiting is dropped. The inherited header,
 * details and content animations are overridden with empty bodies.
 */
using Android.Animation;
using PelraRio.Common.ViewModels.ProductOnboarding.Bullseye;
using LorveNex.Droid.UI.ProductOnboarding.Base;
using System.Threading.Tasks;

namespace LorveNex.Droid.UI.ProductOnboarding.Bullseye
{
    public class BullseyeEditWaypointFragment : BaseWaypointContentFragment<BullseyeEditWaypointViewModel>
    {
        protected override int WaypointResourceId => Resource.Drawable.bullseye_waypoint;

        private ObjectAnimator _pulseAnimator;
        /// <summary>
        /// Incremented by every OnStart and OnStop; a delayed start proceeds only if no such call
        /// happened during its wait.
        /// </summary>
        private int _pulseGeneration;

        public override async void OnStart()
        {
            base.OnStart();
            var generation = ++_pulseGeneration;

            await Task.Delay(250);
            // If the fragment stopped or restarted during the 250 ms delay, the counter has moved
            // on and this stale start is abandoned, so two pulse chains never run at once.
            if (generation != _pulseGeneration)
                return;
            AnimateWaypoint(0);
        }

        public override void OnStop()
        {
            _pulseGeneration++;
            if (_pulseAnimator != null)
            {
                // The handler is unhooked before Cancel because cancelling an ObjectAnimator also
                // raises AnimationEnd, which would otherwise schedule a new pulse after the stop.
                _pulseAnimator.AnimationEnd -= ScaleAnim_AnimationEnd;
                _pulseAnimator.Cancel();
                _pulseAnimator = null;
            }

            base.OnStop();
        }

        protected override bool SetupModelBindings()
        {
            base.SetupModelBindings();

            // The waypoint image itself acts as the button that runs the view model's edit
            // command.
            BindingSet.Bind(WaypointImage).For("Click").To(vm => vm.EditWaypointCommand);

            return true;
        }

        private void AnimateWaypoint(int delay)
        {
            var scaleDown = ObjectAnimator.OfPropertyValuesHolder(WaypointImage,
                PropertyValuesHolder.OfFloat("scaleX", 1.2f),
                PropertyValuesHolder.OfFloat("scaleY", 1.2f));
            scaleDown.SetDuration(350);

            // RepeatCount 3 with Reverse plays four 350 ms legs from the current scale: up to 1.2,
            // back, up, back. Each burst therefore lasts 1.4 s and ends at its starting size.
            scaleDown.RepeatCount = 3;
            scaleDown.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            scaleDown.StartDelay = delay;

            // Each ending starts a new animator after a 2 s delay, so the pulse repeats until
            // OnStop cancels the chain; the next OnStart begins it again.
            scaleDown.AnimationEnd += ScaleAnim_AnimationEnd;

            _pulseAnimator = scaleDown;
            scaleDown.Start();
        }

        private void ScaleAnim_AnimationEnd(object sender, System.EventArgs e)
        {
            AnimateWaypoint(2000);
        }

        /// <summary>
        /// These three empty overrides replace the inherited entrance animations with nothing.
        /// </summary>
        protected override void AnimateHeaderText() { }

        protected override void AnimateDetailsText() { }

        protected override void AnimateContent() { }
    }
}
