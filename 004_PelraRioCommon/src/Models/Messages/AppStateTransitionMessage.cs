using MvvmCross.Plugin.Messenger;

namespace PelraRio.Common.Models.Messages
{
    /// <summary>
    /// Message which indicates when the app transitions
    /// from foreground/background, and from locked to unlocked.
    /// </summary>
    public class AppStateTransitionMessage : MvxMessage
    {
        /// <summary>
        /// Covers both lock state and foreground or background state, so subscribers must check
        /// which transition arrived.
        /// </summary>
        public enum AppStateTransition
        {
            ScreenLocked,
            ScreenUnlocked,
            AppBackgrounded,
            AppForegrounded
        }

        public AppStateTransition Transition { get; private set; }

        public AppStateTransitionMessage(object sender, AppStateTransition transition) : base(sender)
        {
            Transition = transition;
        }
    }
}
