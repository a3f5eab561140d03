/*
 * Water search results paired with the Bounds value of the search.
 */
namespace JalvoTro.Web.Api.Models.BodiesOfWater
{
    public class SearchResultsByBounds : SearchResultsBase
    {
        public Bounds Bounds { get; set; }
    }
}
