/*
 * Water search results paired with the Location value of the search.
 */
namespace JalvoTro.Web.Api.Models.BodiesOfWater
{
    public class SearchResultsByLocation : SearchResultsBase
    {
        public Location Location { get; set; }
    }
}
