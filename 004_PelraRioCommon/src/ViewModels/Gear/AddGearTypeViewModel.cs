/*
 * Lists every value of the GearType enum as a selectable item and hands the chosen type back as an
 * AddGearResult when it closes through the navigation service. Initialize fills GearTypes. A
 * selection closes with a result, and CloseAsync closes with a null result. ViewDestroy cancels
 * CloseCompletionSource if the view finishes while it is still pending.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PelraRio.Common.Models.Enums;
using PelraRio.Common.Models.Navigation.Results;
using PelraRio.Common.ViewModels.ListItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Gear
{
    public class AddGearTypeViewModel : ViewModelBase, IMvxViewModelResult<AddGearResult>
    {
        private MvxObservableCollection<AddGearItemViewModel> _gearTypes = new MvxObservableCollection<AddGearItemViewModel>();

        public TaskCompletionSource<object> CloseCompletionSource { get; set; }

        public override Task Initialize()
        {
            // Populate the list
            GearTypes = new MvxObservableCollection<AddGearItemViewModel>();
            // One item per enum member, ordered as Enum.GetValues returns them, which is sorted by
            // underlying value.
            var gearItems = Enum.GetValues(typeof(GearType)).Cast<GearType>().Select(g => new AddGearItemViewModel(g)).ToList();
            GearTypes.ReplaceWith(gearItems);

            return base.Initialize();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            // Only a finishing view with a pending source is cancelled, so anything awaiting its
            // Task stops waiting instead of hanging.
            if (viewFinishing && CloseCompletionSource != null
                && !CloseCompletionSource.Task.IsCompleted
                && !CloseCompletionSource.Task.IsFaulted)
            {
                CloseCompletionSource?.TrySetCanceled();
            }

            base.ViewDestroy(viewFinishing);
        }

        public MvxObservableCollection<AddGearItemViewModel> GearTypes
        {
            get => _gearTypes;
            set => SetProperty(ref _gearTypes, value);
        }

        public IMvxAsyncCommand<AddGearItemViewModel> GearTypeSelectedCommand
        {
            get => new MvxAsyncCommand<AddGearItemViewModel>(async item =>
            {
                await NavigationService.Close(this, new AddGearResult(item.GearType), CancellationToken.None);
            });
        }

        protected override Task CloseAsync()
        {
            return NavigationService.Close(this, null, CancellationToken.None);
        }
    }
}
