/*
 * Role names as plain strings. BasicUser is the role whose absence
 * ControllerErrors.BasicUserRoleNotFound reports.
 */
namespace JalvoTro.Web.Api.Models.Constants
{
    public static partial class Constants
    {
        public static class RoleNames
        {
            public const string SystemAdministrator = "SystemAdministrator";
            public const string Administrator = "Administrator";
            public const string PaidUser = "PaidUser";
            public const string BasicUser = "BasicUser";
        }
    }
}
