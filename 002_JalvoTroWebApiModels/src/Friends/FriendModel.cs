/*
 * Display details of one user in friend lists and leaderboards: names, handle, photo links, a
 * string user id and a live trip link.
 */
namespace JalvoTro.Web.Api.Models.Friends
{
    public class FriendModel
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Handle { get; set; }

        public string ProfilePhoto { get; set; }

        public string BackgroundPhoto { get; set; }

        public string UserId { get; set; }

        public string LiveTripUrl { get; set; }
    }
}
