/*
 * Device details screen for a Bullseye device that adds renaming through its linked user gear
 * record. Prepare loads that record from UserConnectedTechDataService by the device's UserGear Id
 * and takes the display name from it. If there is no Id or the load fails, _userGear stays null
 * and CanEditName is false. SaveName writes the new name into CustomModel and saves the record.
 */
using PelraRio.Common.Models.Interaction;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Ralvitor;
using PelraRio.Domain.UserGear;
using System;
using Exception = System.Exception;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class BullseyeDetailsViewModel : DeviceDetailsViewModel
    {
        private UserConnectedTech _userGear;
        private UserConnectedTechDataService _dataService;

        public BullseyeDetailsViewModel(IDevicesService devicesService, IRalvitorService ralvitorService, UserConnectedTechDataService dataService) : base(devicesService, ralvitorService)
        {
            _dataService = dataService;
        }

        public override void Prepare(IDevice device)
        {
            base.Prepare(device);

            if(device.UserGear?.Id == null)
                return;

            var getResult = _dataService.Get(device.UserGear.Id.Value);
            if(getResult.Failure)
            {
                // The failure is logged but not shown, and the screen keeps the name set by the
                // base Prepare and stays read-only.
                LoggingService.LogException(new DeviceDetailsException($"Failed to get UserGear for Bullseye: {getResult.FailureMessage}"));
                return;
            }

            _userGear = getResult.Payload;
            _deviceName = _userGear.GetDisplayName();
        }
        public override bool CanEditName => _userGear != null;

        protected override string EditNamePromptDeviceType => _userGear?.GearFamily?.Name ?? "Bullseye";

        protected override ServiceResult SaveName(string newName)
        {
            if(string.IsNullOrWhiteSpace(newName))
            {
                return ServiceResult.IsFailure($"You cannot set an empty name for your {EditNamePromptDeviceType}.");
            }

            // Reads _userGear without a null check, so this relies on CanEditName being true.
            var oldName = _userGear.CustomModel;
            _userGear.CustomModel = newName;
            var saveResult = _dataService.SaveUserConnectedTech(_userGear);
            if(saveResult.Success)
            {
                return ServiceResult.IsSuccess();
            }
            else
            {
                // Restoring the old name after a failed save keeps the in-memory record matching
                // what is stored, so the screen does not show a name that was never saved.
                _userGear.CustomModel = oldName;
                return ServiceResult.IsFailure(saveResult.FailureMessage);
            }
        }
    }
}
