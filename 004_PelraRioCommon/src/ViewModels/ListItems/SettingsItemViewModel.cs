/*
 * Settings row holding a title, a reassignable subtitle, an optional icon and the command to run.
 * ColorPalette resolves the app palette from the IoC container on every read and returns its
 * default page palette; subclasses may override it.
 */
using System.Windows.Input;
using PelraRio.Common.Style;
using MvvmCross;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.ListItems
{
    public class SettingsItemViewModel: MvxViewModel
    {
        public virtual IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;
        public ICommand Command { get; private set; }
        public string Title { get; private set; }
        public string Subtitle { get; set; }

        public string Icon { get; private set; }

        public SettingsItemViewModel(string title, string subtitle, ICommand command, string icon = null)
        {
            Title = title;
            Subtitle = subtitle;
            Command = command;
            Icon = icon;
        }
    }
}
