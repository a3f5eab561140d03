/*
 * Base for tackle add/edit forms that persist through a subclass's SaveRecord and, on close,
 * return every record saved during the session. Save stores the record and closes the screen;
 * Save-and-copy stores it and keeps the form open for another entry, and is offered only when
 * adding.
 */
using PelraRio.Domain.UserGear;
using MvvmCross.Commands;

namespace PelraRio.Common.ViewModels.Gear.Tackle
{
    public abstract class AddTackleBaseViewModel<TUserGear>: AddGearBaseViewModel<TUserGear> where TUserGear: UserGear
    {
        private bool _showSaveAndCopy = true;

        /// <summary>
        /// Persists the current form. On success, the payload is added to _newOrEditedUserGear.
        /// </summary>
        protected abstract ServiceResult<UserGear> SaveRecord();

        public override void Prepare(int? recordId)
        {
            base.Prepare(recordId);
        
            // Adding gear via the edit UX will update the current backing TUserGear record,
            // whereas adding a new entity will create a new record. SaveAndCopy should only
            // be an option when creating a new record. 
            ShowSaveAndCopy = !IsEditingExistingGear;
        }

        public IMvxAsyncCommand SaveCommand =>
            new MvxAsyncCommand(async () =>
            {
                if (RequiredFieldsArePopulated)
                {
                    var saveResult = SaveRecord();
                    if (saveResult.Success)
                    {
                        _newOrEditedUserGear.Add(saveResult.Payload);
                        // Closes with the whole list built up so far, including records saved
                        // earlier through Save-and-copy. On failure the service's message is shown
                        // and nothing is logged.
                        await NavigationService.Close(this, _newOrEditedUserGear);
                    }
                    else
                    {
                        InvokeShowMessage("Error", saveResult.FailureMessage);
                    }
                }
                else
                {
                    InvokeShowMessage("Missing Info", "Please fill out all required fields");
                }
            });

        public IMvxCommand SaveAndCopyCommand =>
            new MvxCommand(() =>
            {
                // Saving an existing record and copying it to a new one does not make sense 
                if (IsEditingExistingGear) return;
                
                // On failure a generic message is shown and the result is logged. The form stays
                // filled in, so the user can retry.
                if (RequiredFieldsArePopulated)
                {
                    var saveResult = SaveRecord();
                    if (saveResult.Success)
                    {
                        _newOrEditedUserGear.Add(saveResult.Payload);
                        InvokeToast("Gear Saved");
                    }
                    else
                    {
                        InvokeShowMessage("Error", "Error saving gear. Please try again.");
                        LoggingService.LogServiceResult(saveResult);
                    }
                }
                else
                {
                    InvokeShowMessage("Missing Info", "Please fill out all required fields");
                }
            });

        public bool ShowSaveAndCopy
        {
            get => _showSaveAndCopy;
            set => SetProperty(ref _showSaveAndCopy, value);
        }
    }
}
