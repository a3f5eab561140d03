/*
 * Species catalog models: each species holds a list of its subspecies, and each subspecies points
 * back to its parent through SpeciesId.
 */
namespace JalvoTro.Web.Api.Models.Catch
{
    using System.Collections.Generic;

    public class SpeciesModel
    {
        public long SpeciesId { get; set; }

        public string SpeciesName { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new SpeciesModel can be added to without a null check.
        /// </summary>
        public IList<SubSpeciesModel> SubSpecies { get; set; } = new List<SubSpeciesModel>();
    }

    public class SubSpeciesModel
    {
        public long SubSpeciesId { get; set; }

        public string SubSpeciesName { get; set; }

        public long SpeciesId { get; set; }

        public int WaterType { get; set; }
    }
}
