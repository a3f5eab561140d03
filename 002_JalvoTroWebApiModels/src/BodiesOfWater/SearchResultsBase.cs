/*
 * Shared base for water search results, holding the array of matches.
 */
namespace JalvoTro.Web.Api.Models.BodiesOfWater
{
    public class SearchResultsBase
    {
        public BodyOfWaterModel[] BodiesOfWater { get; set; }
    }
}
