/*
 * Returns one page of angler profiles, echoing the search text and Skip/Take paging values.
 */
namespace JalvoTro.Web.Api.Models.Profile
{
    public class SearchResults
    {
        public int Skip { get; set; }

        public int Take { get; set; }

        public string SearchText { get; set; }

        public ProfileModel[] Anglers { get; set; }
    }
}
