/*
 * Exposes one command that opens the tracker update screen; a new command object is built each
 * time the property is read.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Common.Models;
using PelraRio.Common.Services.Data;
using PelraRio.Common.ViewModels.FishMode.Toolkit;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Geolocator.Abstractions;

namespace PelraRio.Common.ViewModels
{
    public class TrackerSettingsUserViewModel : ViewModelBase
    {
        public IMvxAsyncCommand ShowUpdateTrackerCommand => new MvxAsyncCommand(ShowViewModelAsync<UpdateTrackerViewModel>);
    }
}
