/*
 * Reports a single top-producing lure, fly and bait, each entry holding an id, a catch count and a
 * gear family model, plus a wind entry pairing a wind value with a catch count. Each property
 * holds one object, not a list.
 */
namespace JalvoTro.Web.Api.Models.TopProducing
{
    public class TopProducingCatchesModel
    {
        public Lure Lures { get; set; }
        public Fly Flies { get; set; }
        public Bait Baits { get; set; }
        public TopWind TopWinds { get; set; }

        public class Lure
        {
            public long Id { get; set; }
            public int Catches { get; set; }
            public Gear.GearFamilyModel LureModel { get; set; }
        }


        public class Fly
        {
            public long Id { get; set; }
            public int Catches { get; set; }
            public Gear.GearFamilyModel FlyModel { get; set; }
        }

        public class Bait
        {
            public long Id { get; set; }
            public int Catches { get; set; }
            public Gear.GearFamilyModel BaitModel { get; set; }
        }

        /// <summary>
        /// Unlike the gear entries, this names its count CatchCount and carries no gear model.
        /// </summary>
        public class TopWind
        {
            public long Id { get; set; }
            public int Wind { get; set; }
            public int CatchCount { get; set; }
        }
    }
}
