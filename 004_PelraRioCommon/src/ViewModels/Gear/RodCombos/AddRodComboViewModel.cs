/*
 * Builds or edits a rod combo (a UserRig) out of an optional rod, reel and line. Each component is
 * picked in its own child view model, and the result replaces the stored component and its display
 * name. The screen can open with a record id, which loads an existing rig, or with a catalog rod,
 * reel or line. A catalog item is staged by one of the Prepare overloads and opened in the
 * matching child screen when the view appears. Saving needs a combo name, saves each present
 * component and copies its returned Id back, then saves the rig and closes with it as the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.Gear.RodCombos
{
    /// <summary>
    /// Add Rod Combo View Model
    /// </summary>
    public class AddRodComboViewModel : AddRodComboBaseViewModel<UserRig>,
        IMvxViewModel<Domain.Gear.Rod, IEnumerable<Domain.UserGear.UserGear>>,
        IMvxViewModel<Domain.Gear.Reel, IEnumerable<Domain.UserGear.UserGear>>,
        IMvxViewModel<Domain.Gear.Line, IEnumerable<Domain.UserGear.UserGear>>
    {
        /// <summary>
        /// The view subscribes to this interaction to show a text prompt, and the callback on each
        /// raised request writes the entered text into ComboName.
        /// </summary>
        private readonly MvxInteraction<TextInputAction> _requestComboNameInteraction = new MvxInteraction<TextInputAction>();

        /// <summary>
        /// These services are resolved from the MvvmCross IoC container while the instance is
        /// constructed, so they must be registered before this view model is created.
        /// </summary>
        private readonly UserRigDataService _userRigDataService = Mvx.IoCProvider.Resolve<UserRigDataService>();
        private readonly UserRodDataService _userRodDataService = Mvx.IoCProvider.Resolve<UserRodDataService>();
        private readonly UserReelDataService _userReelDataService = Mvx.IoCProvider.Resolve<UserReelDataService>();
        private readonly UserLineDataService _userLineDataService = Mvx.IoCProvider.Resolve<UserLineDataService>();

        /// <summary>
        /// A null field means that slot of the combo is empty; each non-null one is saved before
        /// the rig in SaveCommand.
        /// </summary>
        private UserRod _userRod;
        private UserReel _userReel;
        private UserLine _userLine;
        
        /// <summary>
        /// This holds a catalog item passed in through a Prepare overload. ViewAppeared switches on
        /// its runtime type, and while it is set, the Add methods start the child screen from it
        /// instead of the stored component.
        /// </summary>
        public GearBase _stagedComponent;

        /// <summary>
        /// The dash is also used whenever a component is missing or its display name is null or
        /// whitespace.
        /// </summary>
        private string _rodName = "—";
        private string _reelName = "—";
        private string _lineName = "—";
        private string _comboName;

        #region Public Properties

        public string Title => IsEditingExistingGear ? "Edit Rod Combo" : "Add Rod Combo";

        public IMvxInteraction<TextInputAction> RequestComboNameInteraction => _requestComboNameInteraction;

        public string ComboName
        {
            get => _comboName;
            set => SetProperty(ref _comboName, value);
        }

        public string RodName
        {
            get => _rodName;
            set => SetProperty(ref _rodName, value);
        }

        public string ReelName
        {
            get => _reelName;
            set => SetProperty(ref _reelName, value);
        }

        public string LineName
        {
            get => _lineName;
            set => SetProperty(ref _lineName, value);
        }
        #endregion
        
        #region Commands

        /// <summary>
        /// Each read of this property builds a new command. The prompt starts empty rather than
        /// with the current name.
        /// </summary>
        public IMvxCommand ComboNameSelectedCommand =>
            new MvxCommand(() =>
            {
                var request = new TextInputAction("Combo Name", "Enter the Name of your Rod Combo", string.Empty,
                    TextInputType.Text)
                {
                    Callback = text => ComboName = text
                };

                _requestComboNameInteraction.Raise(request);
            });

        /// <summary>
        /// Like the other command properties, this builds a new command on each access.
        /// </summary>
        public IMvxAsyncCommand AddRodCommand => new MvxAsyncCommand(AddRod);

        public IMvxAsyncCommand AddReelCommand => new MvxAsyncCommand(AddReel);

        public IMvxAsyncCommand AddLineCommand => new MvxAsyncCommand(AddLine);

        public IMvxAsyncCommand SaveCommand =>
            new MvxAsyncCommand(async () =>
            {
                // A whitespace-only name is rejected the same as an empty one, matching
                // RequiredFieldsArePopulated.
                if (string.IsNullOrWhiteSpace(ComboName))
                {
                    InvokeShowMessage("Error",
                        "You must enter a Combo Name. Please enter all required information");
                    return;
                }

                // SavePhoto runs before any component save, so it has already run if one of the
                // early returns below is taken.
                var photoPath = SavePhoto();

                // Components save in the order rod, reel, line, and the first failure stops the
                // save. Anything saved before that stays saved while the rig is not written. Each
                // success writes the new Id onto the component object the rig below refers to.
                if (_userRod != null)
                {
                    var saveRodRequest = SaveUserRod();

                    if (saveRodRequest.Failure)
                    {
                        InvokeShowMessage("Error",
                            "There was a problem saving your Rod Combo");
                        LoggingService.LogServiceResult(saveRodRequest);
                        return;
                    }
                }

                if (_userReel != null)
                {
                    var saveReelRequest = SaveUserReel();

                    if (saveReelRequest.Failure)
                    {
                        InvokeShowMessage("Error",
                            "There was a problem saving your Rod Combo");
                        LoggingService.LogServiceResult(saveReelRequest);
                        return;
                    }
                }

                if (_userLine != null)
                {
                    var saveLineRequest = SaveUserLine();

                    if (saveLineRequest.Failure)
                    {
                        InvokeShowMessage("Error",
                            "There was a problem saving your Rod Combo");
                        LoggingService.LogServiceResult(saveLineRequest);
                        return;
                    }
                }

                // ExistingGearId from the base class ties this save to the rig loaded in Prepare
                // when editing.
                var userRig = new UserRig
                {
                    Id = ExistingGearId,
                    UserRod = _userRod,
                    UserReel = _userReel,
                    UserLine = _userLine,
                    Name = ComboName,
                    ImageUrl = photoPath,
                    Notes = NotesToSave()
                };

                var saveRigRequest = _userRigDataService.SaveUserRig(userRig);

                if (saveRigRequest.Success)
                {
                    // The result is a one-element array, matching the IEnumerable result type
                    // declared by the implemented IMvxViewModel interfaces.
                    await NavigationService.Close(this, new[] { userRig });
                }
                else
                {
                    InvokeShowMessage("Error",
                        "There was a problem saving your Rod Combo");
                    LoggingService.LogServiceResult(saveRigRequest);
                }
            });

        #endregion

        #region Prepare and Init

        /// <summary>
        /// If the load fails, the form keeps its defaults and no message is shown.
        /// </summary>
        public override void Prepare(int? recordId)
        {
            base.Prepare(recordId);

            if (recordId.HasValue)
            {
                var result = _userRigDataService.Get(recordId.Value);
                if (result.Success)
                {
                    ExistingGear = result.Payload;
                    // The image counts as user provided only when the stored rig has a non-blank
                    // ImageUrl.
                    ImageIsUserProvided = !string.IsNullOrWhiteSpace(ExistingGear?.ImageUrl);
                    ComboName = ExistingGear.Name;

                    var rodName = ExistingGear?.UserRod?.GetDisplayName(true);
                    RodName = string.IsNullOrWhiteSpace(rodName) ? "—" : rodName;

                    var reelName = ExistingGear?.UserReel?.GetDisplayName(true);
                    ReelName = string.IsNullOrWhiteSpace(reelName) ? "—" : reelName;

                    var lineName = ExistingGear?.UserLine?.GetDisplayName(true);
                    LineName = string.IsNullOrWhiteSpace(lineName) ? "—" : lineName;

                    Notes = ExistingGear.Notes;

                    // Keeping the loaded components means saving without changes re-saves the same
                    // rod, reel and line. It also means the Add methods open the child screen on
                    // them.
                    _userRod = ExistingGear.UserRod;
                    _userReel = ExistingGear.UserReel;
                    _userLine = ExistingGear.UserLine;
                }
            }
        }

        /// <summary>
        /// No default gear image is supplied for combos.
        /// </summary>
        protected override string AnglrImageForGear => null;

        protected override bool RequiredFieldsArePopulated => !string.IsNullOrWhiteSpace(ComboName);

        /// <summary>
        /// For example, with only a reel chosen the inner conjunction is false, so the negation
        /// reports unsaved data even with an empty name.
        /// </summary>
        protected override bool FormHasUnsavedData =>
            !(string.IsNullOrWhiteSpace(ComboName) &&
              _userRod == null &&
              _userReel == null &&
              _userLine == null) ||
            base.FormHasUnsavedData;

        /// <summary>
        /// These overloads only stage the item; nothing opens until ViewAppeared.
        /// </summary>
        public void Prepare(Domain.Gear.Rod rod) => _stagedComponent = rod;

        public void Prepare(Domain.Gear.Reel reel) => _stagedComponent = reel;

        public void Prepare(Domain.Gear.Line line) => _stagedComponent = line;

        protected override UserRig ExistingGear { get; set; }

        /// <summary>
        /// Because this is async void, no caller can observe its exceptions, so they are caught and
        /// logged here.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            try
            {
                // The Add methods read _stagedComponent while they run, so it is cleared only in
                // the finally block. Clearing it keeps a later ViewAppeared, such as on returning
                // from the child screen, from reopening it.
                switch (_stagedComponent)
                {
                    case Domain.Gear.Rod rod:
                        await AddRod();
                        break;
                    case Domain.Gear.Reel reel:
                        await AddReel();
                        break;
                    case Domain.Gear.Line line:
                        await AddLine();
                        break;
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex);
            }
            finally
            {
                _stagedComponent = null;
            }
        }

        private async Task AddRod()
        {
            try
            {
                
                // A connected rod is refused before any screen opens, and its name and value stay
                // as they are.
                if (_userRod?.IsConnectedRod == true)
                {
                    InvokeShowMessage("Can't Edit", "You can't edit the details of your Virtual Rod");
                    return;
                }
                
                // A staged catalog rod seeds the child screen. Otherwise the current rod or a new
                // blank UserRod is edited.
                var result = _stagedComponent == null
                    ? await ShowViewModelForResult<AddRodViewModel, UserRod, IEnumerable<UserRod>>(_userRod ?? new UserRod())
                    : await ShowViewModelForResult<AddRodViewModel, Domain.Gear.Rod, IEnumerable<UserRod>>(
                        _stagedComponent as Domain.Gear.Rod);                

                // A null or empty result leaves the current rod and name unchanged; when several
                // come back, only the first is used.
                if (result != null && result.Any())
                {
                    _userRod = result.First();
                    var rodName = _userRod?.GetDisplayName(true);
                    RodName = string.IsNullOrWhiteSpace(rodName) ? "—" : rodName;
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex);
            }
        }

        private async Task AddReel()
        {
            try
            {
                // This mirrors AddRod but has no connected-component check.
                var result = _stagedComponent == null
                    ? await ShowViewModelForResult<AddReelViewModel, UserReel, IEnumerable<UserReel>>(_userReel ?? new UserReel())
                    : await ShowViewModelForResult<AddReelViewModel, Domain.Gear.Reel, IEnumerable<UserReel>>(
                        _stagedComponent as Domain.Gear.Reel);

                // A null or empty result keeps the current reel.
                if (result != null && result.Any())
                {
                    _userReel = result.First();
                    var reelName = _userReel?.GetDisplayName(true);
                    ReelName = string.IsNullOrWhiteSpace(reelName) ? "—" : reelName;
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex);
            }
        }

        private async Task AddLine()
        {
            try
            {
                // A staged catalog line seeds the child screen; otherwise the current line or a
                // new blank one is edited.
                var result = _stagedComponent == null
                    ? await ShowViewModelForResult<AddLineViewModel, UserLine, IEnumerable<UserLine>>(_userLine ?? new UserLine())
                    : await ShowViewModelForResult<AddLineViewModel, Domain.Gear.Line, IEnumerable<UserLine>>(
                        _stagedComponent as Domain.Gear.Line);

                // Only the first returned line is kept, and a null or empty result changes
                // nothing.
                if (result != null && result.Any())
                {
                    _userLine = result.First();
                    var lineName = _userLine?.GetDisplayName(true);
                    LineName = string.IsNullOrWhiteSpace(lineName) ? "—" : lineName;
                }
            }
            catch (Exception ex)
            {
                LoggingService.LogException(ex);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The rig needs the returned Id, so on success it is copied onto _userRod. On failure only
        /// the message is passed on and the Id is left as it was.
        /// </summary>
        private ServiceResult SaveUserRod()
        {
            var createUserRequest = _userRodDataService.SaveUserRod(_userRod);

            if (createUserRequest.Failure)
                return ServiceResult.IsFailure(createUserRequest.FailureMessage);

            _userRod.Id = createUserRequest.Payload;
            return ServiceResult.IsSuccess();
        }

        private ServiceResult SaveUserReel()
        {
            var createUserRequest = _userReelDataService.SaveUserReel(_userReel);

            if (createUserRequest.Failure)
                return ServiceResult.IsFailure(createUserRequest.FailureMessage);

            // The Id is set on the same object the rig references, so the rig sees it.
            _userReel.Id = createUserRequest.Payload;
            return ServiceResult.IsSuccess();
        }

        private ServiceResult SaveUserLine()
        {
            var createUserRequest = _userLineDataService.SaveUserLine(_userLine);

            if (createUserRequest.Failure)
                return ServiceResult.IsFailure(createUserRequest.FailureMessage);

            // The same pattern as the rod and reel: the payload becomes the line's Id only after a
            // successful save.
            _userLine.Id = createUserRequest.Payload;
            return ServiceResult.IsSuccess();
        }

        #endregion
    }
}
