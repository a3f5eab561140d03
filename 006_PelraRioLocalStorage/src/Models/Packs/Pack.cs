/*
 * Packs row keyed by a Guid through BaseSupportsFullSync<Guid>. It holds the author, name, notes,
 * a centre coordinate, and the creation time as both ticks and a string.
 */
using SQLite;
using System;

namespace PelraRio.LocalStorage.Models.Packs
{
    [Table("Packs")]
    public class Pack : BaseSupportsFullSync<Guid>
    {
        public Guid AuthorId { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        public double CenterLat { get; set; }
        public double CenterLon { get; set; }
        public long Created { get; set; }
        public string CreatedDto { get; set; }
    }
}
