/*
 * Name search results that also carry the search text and the Skip and Take paging values.
 */
namespace JalvoTro.Web.Api.Models.BodiesOfWater
{
    public class SearchResultsByName : SearchResultsBase
    {
        public int Skip { get; set; }

        public int Take { get; set; }

        public string SearchText { get; set; }
    }
}
