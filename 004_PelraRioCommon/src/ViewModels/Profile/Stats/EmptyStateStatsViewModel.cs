/*
 * Placeholder for a statistics section with no data: a bindable title and message, plus a command
 * that shows a privacy notice through an action-sheet interaction supplied by the owner.
 */
using System;
using System.Collections.Generic;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using PelraRio.Common.Style;
using PelraRio.Common.Models.Interaction;
using MvvmCross.Navigation;
using MvvmCross.Views;
using System.Linq;

namespace PelraRio.Common.ViewModels.Profile.Stats
{
    public class EmptyStateStatsViewModel : MvxViewModel
    {
        private string _title;
        private string _message;

        public IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        public MvxInteraction<ActionSheetAction> ActionSheetInteraction { get; set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        /// <summary>
        /// A new command is built on every read of this property, so two reads return different
        /// instances.
        /// </summary>
        public IMvxCommand ShowPrivacyCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    var actions = new List<ActionSheetItem>();

                    // The notice is a heading, a blank line, and then the visibility text. It goes
                    // in as the action's title, with an empty message, a no-op callback and no
                    // items.
                    var privateDetailsMessage = $"Private Details" + Environment.NewLine + Environment.NewLine + "This data is visible only to you and your friends";
                    var privacyAction = new ActionSheetAction(privateDetailsMessage, string.Empty, () => { }, actions.ToArray());
                    // If no interaction has been assigned, the null-conditional call makes the
                    // command do nothing.
                    ActionSheetInteraction?.Raise(privacyAction);
                });
            }
        }
    }
}
