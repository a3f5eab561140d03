/*
 * Holds one named segment of a segmented control and whether it is selected; IsSelected raises
 * change notices, so the view updates when the selection moves.
 */
using MvvmCross.ViewModels;
using Xamarin.Forms;
using Nito.AsyncEx;
using JalvoTro.Shared.Enums;

namespace PelraRio.Common.ViewModels
{
    public class SegmentedControlItemViewModel : MvxViewModel
    {
        private bool _isSelected;

        public string Name { get; private set; }
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }


        public SegmentedControlItemViewModel(string name, bool isSelected)
        {
            Name = name;
            // Set through the property, so it goes through SetProperty like any later change.
            IsSelected = isSelected;
        }
    }
}
