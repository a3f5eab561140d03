using MvvmCross.ViewModels;
using System;

namespace PelraRio.Common.Models.Navigation.Results
{
    /// <summary>
    /// Lite implementation of <see cref="MvxResult"/> which passes back to the caller view the <see cref="Type"/>
    /// that was ultimately navigated to. This is useful because every entrypoint contains
    /// <see cref="GuestEntryViewModel"/> and <see cref="LoginEntryViewModel"/>, however,
    /// the caller may need to know if the presentation action navigated to something different
    /// than the intended target entry point (IE: <see cref="GuestEntryViewModel"/> can't actually get launched
    /// when the user is already a guest.
    /// </summary>
    public class ToolkitResult
    {
        /// <summary>
        /// Can differ from the requested target, for example when the guest entry cannot open
        /// because the user is already a guest.
        /// </summary>
        public Type ResultingNavigationDestination { get; private set; }

        public ToolkitResult(Type resultingNavigationDestination)
        {
            ResultingNavigationDestination = resultingNavigationDestination;
        }
    }
}
