/*
 * Abstract sync-down base that adds an image URL and a discontinued-date string.
 */
namespace PelraRio.LocalStorage.Models.Gear
{
    public abstract class Gear : BaseSupportsSyncDown
    {
        public string ImageUrl { get; set; }
        public string DiscontinuedDto { get; set; }
    }
}
