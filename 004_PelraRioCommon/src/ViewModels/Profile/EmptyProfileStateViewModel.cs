/*
 * Holds the text, icon and optional call-to-action command for an empty-state panel. HideAction is
 * derived from whether a command is set, so the command setter also raises its change.
 */
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Profile
{
    public class EmptyProfileStateViewModel : MvxViewModel
    {
        private IMvxAsyncCommand _callToActionCommand;
        private string _title;
        private string _introText;
        private string _content;
        private string _buttonText;
        private string _icon;

        /// <summary>
        /// Resolved from the IoC container on every read.
        /// </summary>
        public IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        public IMvxAsyncCommand CallToActionCommand
        {
            get => _callToActionCommand;
            set
            {
                SetProperty(ref _callToActionCommand, value);
                RaisePropertyChanged(nameof(HideAction));
            }
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string IntroText
        {
            get => _introText;
            set => SetProperty(ref _introText, value);
        }

        public string Content
        {
            get => _content;
            set => SetProperty(ref _content, value);
        }

        public string ButtonText
        {
            get => _buttonText;
            set => SetProperty(ref _buttonText, value);
        }

        public string Icon
        {
            get =>  _icon;
            set => SetProperty(ref _icon, value);
        }

        /// <summary>
        /// Raises no change notification, so a new value is not pushed to a view that is already
        /// bound.
        /// </summary>
        public bool IconIsFontAsset { get; set; }

        public bool HideAction => CallToActionCommand == null;
    }
}
