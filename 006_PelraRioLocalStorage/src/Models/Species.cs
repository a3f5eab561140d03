/*
 * Named species row built on the down-only sync base and its Id key.
 */
namespace PelraRio.LocalStorage.Models
{
    public class Species : BaseSupportsSyncDown, ISupportsSyncDown
    {
        public string Name { get; set; }
    }
}
