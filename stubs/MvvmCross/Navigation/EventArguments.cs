// Stand-in for MvvmCross (navigation events): the arguments of the navigate, close and presentation-change events.
using System;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation.EventArguments
{
    public enum NavigationMode
    {
        Show,
        Close
    }

    public interface IMvxNavigateEventArgs
    {
        IMvxViewModel ViewModel { get; }
        NavigationMode Mode { get; }
    }

    /// <summary>
    /// Unlike the MvvmCross args, which have a Cancel flag that lets a WillNavigate handler stop
    /// the navigation, these args have no such flag.
    /// </summary>
    public class MvxNavigateEventArgs : EventArgs, IMvxNavigateEventArgs
    {
        public MvxNavigateEventArgs(IMvxViewModel viewModel, NavigationMode mode)
        {
            ViewModel = viewModel;
            Mode = mode;
        }

        public IMvxViewModel ViewModel { get; }
        public NavigationMode Mode { get; }
    }

    public class ChangePresentationEventArgs : EventArgs
    {
        public ChangePresentationEventArgs(MvxPresentationHint hint) => Hint = hint;

        public MvxPresentationHint Hint { get; }
    }
}
