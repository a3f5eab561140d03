namespace PelraRio.LocalStorage.Models.Geography
{
    /// <summary>
    /// Criteria for choosing trips by body of water; none of these are stored.
    /// </summary>
    public class BodyOfWaterFilter
    {
        /// <summary>
        /// BodyOfWater is null
        /// </summary>
        public bool BodyOfWaterIsNull { get; set; }
        /// <summary>
        /// BodyOfWater id
        /// </summary>
        public int? BodyOfWaterId { get; set; }
        /// <summary>
        /// CustomBodyOfWater id
        /// </summary>
        public string? CustomBodyOfWater { get; set; }
    }
}
