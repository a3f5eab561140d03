/*
 * Colors table row holding a colour name and its Hex string.
 */
using SQLite;

namespace PelraRio.LocalStorage.Models.Gear
{
    [Table("Colors")]
    public class Color : BaseSupportsSyncDown
    {
        public string Name { get; set; }
        public string Hex { get; set; }
    }
}
