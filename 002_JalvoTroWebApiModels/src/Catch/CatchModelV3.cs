/*
 * Catch record that extends WaypointModel with optional subspecies, method and harvest fields,
 * each marked Editable(true).
 */
namespace JalvoTro.Web.Api.Models.Catch
{
    using System.ComponentModel.DataAnnotations;
    using Waypoint;

    public class CatchModelV3 : WaypointModel
    {

        [Editable(true)]
        public long? SubSpeciesId { get; set; }

        /// <summary>
        /// Length and Weight are free text rather than numbers, so their units and number format
        /// are not checked here.
        /// </summary>
        [Editable(true)]
        public string Length { get; set; }

        [Editable(true)]
        public string Weight { get; set; }

        [Editable(true)]
        public int? Harvest { get; set; }

        [Editable(true)]
        public long? MethodId { get; set; }
    }
}
