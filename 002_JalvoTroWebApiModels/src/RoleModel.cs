/*
 * Holds a role's string id and name.
 */
namespace JalvoTro.Web.Api.Models
{
    public class RoleModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }
}
