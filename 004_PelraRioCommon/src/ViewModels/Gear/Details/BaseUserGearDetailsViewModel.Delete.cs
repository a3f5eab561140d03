using System.Threading.Tasks;

namespace PelraRio.Common.ViewModels.Gear.Details
{
    public abstract partial class BaseUserGearDetailsViewModel<TGear, TUserGearDataService, TEditGearViewModel>
    {
        /// <summary>
        /// Asks first; on yes the gear is deleted and the screen closes, telling the caller it was
        /// deleted. A failed delete leaves the screen open.
        /// </summary>
        protected virtual async Task PromptDelete()
        {
            if (!await ShowConfirmation("Delete Gear?", $"Are you sure you want to delete {UserGear?.GetDisplayName(false)}?"))
                return;

            var deleteResult = UserGearDataService.DeleteUserGear(RecordId);
            if (deleteResult.Failure)
            {
                InvokeToast("Failed to delete Gear");
                return;
            }

            WasDeleted = true;
            await CloseAsync();
        }
    }
}
