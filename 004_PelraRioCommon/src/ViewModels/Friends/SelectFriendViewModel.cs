/*
 * Holds the display data and selected flag for one user, plus a tap command set by its owner.
 * Handle, Name, ImagePath and Selected raise change notifications through SetProperty, so bound
 * views update when they change.
 */
using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Friends
{
    public class SelectFriendViewModel : MvxViewModel
    {
        public string Handle
        {
            get => _handle;
            set => SetProperty(ref _handle, value);
        }

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public string ImagePath
        {
            get => _imagePath;
            set => SetProperty(ref _imagePath, value);
        }

        public bool Selected
        {
            get => _selected;
            set => SetProperty(ref _selected, value);
        }

        /// <summary>
        /// UserId and TappedCommand are plain auto-properties, so changing them after binding does
        /// not notify the view.
        /// </summary>
        public Guid UserId { get; set; }

        public IMvxCommand TappedCommand { get; set; }

        public SelectFriendViewModel()
        {

        }

        //
        // Logic:
        //

        private string _handle;
        private string _name;
        private string _imagePath;
        private bool _selected;
    }
}
