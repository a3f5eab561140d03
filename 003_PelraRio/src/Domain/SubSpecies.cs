/*
 * A named subspecies tied to its parent Species and to a water type.
 */
namespace PelraRio.Domain
{
    public class SubSpecies : DomainBase
    {
        public string Name { get; set; }
        public WaterType WaterType { get; set; }
        public Species Species { get; set; }
    }
}
