/*
 * Pairs a user id string with a role id string.
 */
namespace JalvoTro.Web.Api.Models
{
    public class UserRoleModel
    {
        public string UserId { get; set; }
        public string RoleId { get; set; }
    }
}
