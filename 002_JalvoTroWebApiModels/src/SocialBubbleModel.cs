/*
 * Compact user summary of trips, miles, catches and species, all marked read-only. It holds a
 * subset of the fields in UserStatisticsModel.
 */
using System.ComponentModel.DataAnnotations;

namespace JalvoTro.Web.Api.Models
{
    public class SocialBubbleModel
    {
        [Key]
        public long Id { get; set; }
        [Editable(false)]
        public int TripCount { get; set; }
        [Editable(false)]
        public float Miles { get; set; }
        [Editable(false)]
        public int CatchCount { get; set; }
        [Editable(false)]
        public int SpeciesCount { get; set; }
    }
}
