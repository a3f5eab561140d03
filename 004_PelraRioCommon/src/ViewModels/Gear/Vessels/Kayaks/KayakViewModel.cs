/*
 * Shows the user's saved vessels as kayak items that can be selected, keeps at most one of them
 * selected, and returns the selected item when Done closes the view. Prepare receives the item
 * chosen earlier, and Initialize loads the vessels and marks that item selected again by matching
 * LocalId. AddKayakCommand opens the add-kayak flow and appends the new vessel as the selected
 * item. On close, a changed selection triggers a Yes/No/Cancel prompt.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Extensions;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Style;
using PelraRio.Common.ViewModels.FishMode.StartTrip;
using PelraRio.Common.ViewModels.ListItems;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Gear.Vessels.Kayaks
{
    public class KayakViewModel : ViewModelBase, IMvxViewModel<KayakSelectionViewModel, UserKayakItemViewModel>
    {
        protected UserVessel[] _userVessels;
        protected readonly UserVesselDataService _userVesselDataService = Mvx.IoCProvider.Resolve<UserVesselDataService>();

        /// <summary>
        /// With an incoming item, this is true when the item matching its LocalId differs from the
        /// item now selected, and that includes having nothing selected. Example: prepared LocalId
        /// 5 with LocalId 7 now selected gives item 5 != item 7, so it is true. Without an incoming
        /// item, any selection counts as a change.
        /// </summary>
        private bool _fieldsChanged =>
            UserKayakItemViewModel != null ?
                UserKayakItemViewModels.Where(x => x.LocalId == UserKayakItemViewModel.LocalId).FirstOrDefault() !=
                UserKayakItemViewModels.Where(x => x.IsSelected).FirstOrDefault() :
                UserKayakItemViewModels.Where(x => x.IsSelected).Any();

        protected UserVessel UserVessel { get; set; }

        public UserKayakItemViewModel UserKayakItemViewModel { get; set; }

        private MvxObservableCollection<UserKayakItemViewModel> _userKayakItemViewModels = new MvxObservableCollection<UserKayakItemViewModel>();

        public MvxObservableCollection<UserKayakItemViewModel> UserKayakItemViewModels
        {
            get => _userKayakItemViewModels;
            set => SetProperty(ref _userKayakItemViewModels, value);
        }

        /// <summary>
        /// On failure this logs the error and returns an empty list, leaving _userVessels
        /// unchanged. Each item gets a palette getter and a selection command.
        /// </summary>
        protected List<UserKayakItemViewModel> LoadUserKayakItems()
        {
            var userVesselsRequest = _userVesselDataService.GetAll();
            if (userVesselsRequest.Failure)
            {
                LoggingService.LogServiceResult(userVesselsRequest, "Error getting user rigs");
                return new List<UserKayakItemViewModel>();
            }

            _userVessels = userVesselsRequest.Payload;
            return userVesselsRequest.Payload.Select(k =>
            {
                return new UserKayakItemViewModel(k, () => ColorPalette, UserKayakSelectedCommand);
            })?.ToList();
        }

        public override Task Initialize()
        {
            UserKayakItemViewModels.AddRange(LoadUserKayakItems());
            // Reselects the incoming item only if a loaded vessel still has its LocalId.
            if (UserKayakItemViewModel != null && UserKayakItemViewModels.Any(x => x.LocalId == UserKayakItemViewModel.LocalId))
                UserKayakItemViewModels.Where(x => x.LocalId == UserKayakItemViewModel.LocalId).FirstOrDefault().IsSelected = true;
            return base.Initialize();
        }

        public void Prepare(KayakSelectionViewModel parameter)
        {
            UserKayakItemViewModel = parameter.UserKayakItemViewModel;
        }

        public IMvxCommand<UserKayakItemViewModel> UserKayakSelectedCommand =>
                new MvxCommand<UserKayakItemViewModel>((item) =>
                {
                    // Every other item is deselected first and the tapped item is then toggled, so
                    // tapping the selected item leaves nothing selected.
                    var otherKayaks = UserKayakItemViewModels.Where(x => !x.LocalId.Equals(item.LocalId)).ToList();

                    if (otherKayaks.Any())
                    {
                        foreach (var k in otherKayaks)
                        {
                            k.IsSelected = false;
                        }
                    }
                    item.IsSelected = !item.IsSelected;
                });

        public IMvxCommand AddKayakCommand => new MvxCommand(async () =>
        {
            // The whole selection is cleared before navigating, so if the add flow returns
            // nothing, no kayak is selected.
            foreach (var kayak in UserKayakItemViewModels)
            {
                kayak.IsSelected = false;
            }
            var result = await NavigationService
            .Navigate<AddKayakViewModel, AddKayakItemViewModel, IEnumerable<Domain.UserGear.UserGear>>(new AddKayakItemViewModel(_userVessels));

            if (result?.Any() == true)
            {
                // Only the first returned gear is used, and it is cast to UserVessel, so a
                // different gear type would throw here.
                var userVessel = (UserVessel)result.First();

                UserKayakItemViewModels.Add(
                    new UserKayakItemViewModel(userVessel, () => ColorPalette, UserKayakSelectedCommand)
                    {
                        IsSelected = true
                    }
                );
            }
        });

        public IMvxCommand DoneCommand => new MvxCommand(async () =>
        {
            // Returns the first selected item, or null when none is selected.
            var selectedKayak = UserKayakItemViewModels.FirstOrDefault(x => x.IsSelected);

            await NavigationService.Close(this, selectedKayak);
        });

        #region IMvxResultVm
        public TaskCompletionSource<object> CloseCompletionSource { get; set; }
        #endregion IMvxResultVm

        #region Interactions
        /// <summary>
        /// Yes closes with the selection through DoneCommand and No closes with no result. Cancel
        /// matches neither branch, so the view stays open.
        /// </summary>
        protected override async Task CloseAsync()
        {
            if (_fieldsChanged)
            {
                var promptAction = new PromptAction(
                    "Save Changes?",
                    "",
                    PromptAction.Button.Yes.ToName(),
                    PromptAction.Button.No.ToName(),
                    (answer) =>
                    {
                        if (answer == PromptAction.Button.Yes.ToName())
                        {
                            DoneCommand.Execute();
                        }
                        else if (answer == PromptAction.Button.No.ToName())
                        {
                            NavigationService.Close(this);
                        }
                    }, PromptAction.Button.Cancel.ToName()
                );
                _promptInteraction.Raise(promptAction);
            }
            else
            {
                await NavigationService.Close(this);
            }
        }
        #endregion Interactions
    }
}
