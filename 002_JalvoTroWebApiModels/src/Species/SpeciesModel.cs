/*
 * Syncable species and subspecies records with names defaulting to empty; a subspecies references
 * its species by SpeciesId.
 */
namespace JalvoTro.Web.Api.Models.Species
{
    public class SpeciesModel : BaseModelSupportsSync<long>
    {
        public string Name { get; set; } = string.Empty;
    }

    public class SubSpeciesModel : BaseModelSupportsSync<long>
    {
        public long SpeciesId { get; set; }

        public int WaterType { get; set; }
        
        public string Name { get; set; } = string.Empty;
    }
}
