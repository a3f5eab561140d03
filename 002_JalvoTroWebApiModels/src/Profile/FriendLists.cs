/*
 * Holds two profile arrays: accepted friends and pending ones.
 */
namespace JalvoTro.Web.Api.Models.Profile
{
    public class FriendLists
    {
        public ProfileModel[] Friends { get; set; }

        public ProfileModel[] Pending { get; set; }
    }
}
