/*
 * Holds one connected-device entry for a list. The constructor stores the device type, the badge
 * count and the command it is given, then picks an image name, display name and image height from
 * the device type. Setting BadgeCount also sets IsSelected, so a positive count marks the entry as
 * selected.
 */
using JalvoTro.Shared;
using PelraRio.Common.Managers;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace PelraRio.Common.ViewModels.FishMode.StartTrip
{
    public class ConnectedDeviceItemViewModel : MvxViewModel
    {
        private bool _isSelected;
        public ConnectedDeviceTypeEnum DeviceType { get; private set; }
        public string DisplayName { get; private set; }
        public string ImageName { get; private set; }
        public bool IsSelected { get => _isSelected; set => SetProperty(ref _isSelected, value); }
        private int _badgeCount;
        private double _imageHeight;

        public int BadgeCount
        {
            get => _badgeCount;
            set
            {
                SetProperty(ref _badgeCount, value);
                // IsSelected follows the count: 3 gives true, while 0 or a negative count gives
                // false. This runs after SetProperty even when the count is unchanged, so it
                // overwrites any selection made by setting IsSelected directly.
                IsSelected = value > 0;
            }
        }

        public double ImageHeight { get => _imageHeight; set => SetProperty(ref _imageHeight, value); }
        public IMvxAsyncCommand ConnectedDevicesCommand { get; set; }

        public ConnectedDeviceItemViewModel(ConnectedDeviceTypeEnum deviceType, int badgeCount, IMvxAsyncCommand connectedDevicesCommand)
        {
            DeviceType = deviceType;
            // Assigned through the property, so the constructor's count already sets IsSelected;
            // for example, a badgeCount of 0 leaves the entry unselected.
            BadgeCount = badgeCount;
            ConnectedDevicesCommand = connectedDevicesCommand;

            // Tracker, RalvitorBullseye and BullseyePro set only an image, so their DisplayName
            // stays null and ImageHeight stays 0; any other enum value gets no image either.
            switch (deviceType)
            {
                case ConnectedDeviceTypeEnum.Bullseye:
                    ImageName = "shop_bullseyes";
                    DisplayName = "Bullseye";
                    // Only Bullseye, VirtualRod and Ralvitor get a height, and each of them gets
                    // 44.
                    ImageHeight = 44;
                    break;
                case ConnectedDeviceTypeEnum.Tracker:
                    ImageName = "TrackerImage";
                    break;

                case ConnectedDeviceTypeEnum.VirtualRod:
                    ImageName = "shop_virtual_rod";
                    DisplayName = "Virtual Rod";
                    ImageHeight = 44;
                    break;

                case ConnectedDeviceTypeEnum.Ralvitor:
                    ImageName = "ralvitor_hds12";
                    DisplayName = "Ralvitor";
                    ImageHeight = 44;
                    break;

                case ConnectedDeviceTypeEnum.RalvitorBullseye:
                    ImageName = "ralvitor_bullseye";
                    break;

                case ConnectedDeviceTypeEnum.BullseyePro:
                    ImageName = "bullseye_pro";
                    break;
            }
        }
    }
}
