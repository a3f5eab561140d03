/*
 * Exposes details about the phone the app runs on, including its model name.
 */
using PelraRio.Common.Models.Domain;

namespace PelraRio.Common.ServiceDefinition.Devices
{
    public interface IPhoneInformationService
    {
        PhoneInformation GetPhoneInformation();

        string GetDeviceModel();
    }
}
