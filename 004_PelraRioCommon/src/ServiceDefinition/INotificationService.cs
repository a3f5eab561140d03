/*
 * Push notification permission and token access: whether permission is required, authorization as
 * Unknown, Denied or Authorized, a permission request, and the FCM token.
 */
using System.Threading.Tasks;

namespace PelraRio.Common.ServiceDefinition
{
    public enum NotificationAuthorization
    {
        Unknown,
        Denied,
        Authorized
    }

    public interface INotificationService
    {
        bool PermissionRequired { get; }

        Task<NotificationAuthorization> GetAuthorization();

        Task<bool> RequestPermission();

        Task<string> GetFcmToken();
    }
}
