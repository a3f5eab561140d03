/*
 * View model for a titled profile bar with an optional count, icon and tap command. Setting Count
 * also raises a change for CountFormatted, so bound text refreshes without being set directly.
 */
using System.Windows.Input;
using MvvmCross;
using MvvmCross.ViewModels;
using PelraRio.Common.Style;

namespace PelraRio.Common.ViewModels.Profile
{
    public class ProfileBarViewModel : MvxViewModel
    {
        private int? _count;
        public IPageColorPalette ColorPalette => Mvx.IoCProvider.Resolve<IAppColorPalette>().DefaultPagePalette;

        public ICommand Command { get; set; }
        public string Title { get; set; }
        public bool IsCountShow { get; }
        public int? Count
        {
            get => _count;
            set
            {
                SetProperty(ref _count, value);
                RaisePropertyChanged(() => CountFormatted);
            }
        }
        /// <summary>
        /// Count 5 gives " (5)", with a leading space so it can follow the title. A null Count
        /// gives " (-)" only when IsCountShow is true, and otherwise an empty string.
        /// </summary>
        public string CountFormatted
        {
            get
            {
                if (Count.HasValue)
                    return " (" + Count.Value + ")";

                return IsCountShow ? " (-)" : string.Empty;
            }
        }
        public string TitleIcon { get; set; }

        public ProfileBarViewModel(string title, int? count = null, ICommand command = null, string titleIcon = null, bool isCountShow = false)
        {
            Title = title;
            Count = count;
            Command = command;
            // IsCountShow is get-only, so this constructor is the only place it is ever set.
            IsCountShow = isCountShow;
            TitleIcon = titleIcon;
        }
    }
}
