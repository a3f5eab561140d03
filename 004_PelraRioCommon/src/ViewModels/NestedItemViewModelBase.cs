/*
 * Base for nested grid items with a bindable image path; LoadAddImage sets it to "plus" only when
 * IsAddItem is already true and leaves it unchanged otherwise.
 */
using System.Runtime.CompilerServices;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels {
    public class NestedItemViewModelBase : MvxViewModel {

        public bool IsAddItem { get; set; }

        private string _imagePath;

        public string ImagePath {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value);
        }

        internal void LoadAddImage() {
            if(IsAddItem) {
                ImagePath = "plus";
            }
        }
    }
}
