/*
 * Provides the details screen for a device that stands for a virtual rod. Prepare loads the user
 * rig linked to the device's gear id. Renaming is offered only when that rig loaded. SaveName
 * writes the new name into the rig and saves it, and puts the previous device name back on the rig
 * if the save fails.
 */
using PelraRio.Common.Services.Data.Gear.UserGear;
using PelraRio.Common.Services.Ralvitor;
using PelraRio.Common.ServiceDefinition.Devices;
using PelraRio.Domain.UserGear;

namespace PelraRio.Common.ViewModels.FishMode.Toolkit
{
    public class VirtualRodDetailsViewModel : DeviceDetailsViewModel
    {

        private readonly UserRigDataService _userRigDataService;
        private UserRig? _userRig;

        public VirtualRodDetailsViewModel(IDevicesService devicesService, IRalvitorService ralvitorService, UserRigDataService userRigDataService) : base(devicesService, ralvitorService)
        {
            _userRigDataService = userRigDataService;
        }

        public override void Prepare(IDevice device)
        {
            base.Prepare(device);
            // The rig is loaded only when the gear has an Id and the lookup succeeds. Otherwise
            // _userRig stays null and CanEditName is false.
            if (device.UserGear?.Id.HasValue == true)
            {
                var result = _userRigDataService.Get(device.UserGear.Id.Value);
                if (result.Success)
                {
                    _userRig = result.Payload;
                }
            }
        }

        public override bool CanEditName => _userRig != null;

        protected override string EditNamePromptDeviceType => "Virtual Rod";

        protected override ServiceResult SaveName(string newName)
        {
            if (string.IsNullOrWhiteSpace(newName))
            {
                return ServiceResult.IsFailure("A name is required for your Virtual Rod Combo.", null);
            }
            // _userRig must be non-null here, which is exactly what CanEditName reports. On a
            // failed save the base class's device name is written back, so the in-memory rig does
            // not keep the rejected name.
            var oldName = _deviceName;
            _userRig.Name = newName;
            var save = _userRigDataService.SaveUserRig(_userRig);
            if (save.Success)
            {
                return ServiceResult.IsSuccess();
            }
            else
            {
                _userRig.Name = oldName;
                return ServiceResult.IsFailure(save.FailureMessage);
            }
        }

    }
}
