/*
 * A user's line with colour, line test and a custom name, whose display name falls back through
 * several sources.
 */
using JalvoTro.Shared.Enums;
using PelraRio.Domain.Gear;
using GearType = JalvoTro.Shared.Enums.GearType;

namespace PelraRio.Domain.UserGear
{
    public class UserLine : UserGear
    {
        public override GearType GearType => GearType.Line;

        /// <summary>
        /// Null when there is no GearFamily; otherwise the family itself if it is a Line, else a
        /// new Line wrapping it.
        /// </summary>
        public Line Line => GearFamily == null ? null : GearFamily as Line ?? new Line(GearFamily);

        public Color Color { get; set; }
        public string CustomLine { get; set; }
        public string LineTest { get; set; }

        public UserLine()
        {
        }

        /// <summary>
        /// Copies only Color and LineTest, leaving GearFamily unset so Line is null.
        /// </summary>
        public UserLine(SpecificLine fromLine)
        {
            Color = fromLine.Color;
            LineTest = fromLine.LineTest;
        }

        /// <summary>
        /// Order: CustomLine, line name, category, then brand; a brand reached this way is returned
        /// alone, so it never appears twice.
        /// </summary>
        public override string GetDisplayName(bool includeBrand)
        {
            var typeName = CustomLine;

            if (string.IsNullOrWhiteSpace(typeName))
            {
                typeName = Line?.Name;
            }

            if (string.IsNullOrWhiteSpace(typeName))
            {
                typeName = Line?.GearCategory?.Name;
            }

            if (string.IsNullOrWhiteSpace(typeName))
            {
                typeName = GetBrandName();
                if (!string.IsNullOrWhiteSpace(typeName))
                {
                    return typeName.Trim();
                }
            }

            if (string.IsNullOrWhiteSpace(typeName))
            {
                typeName = Line?.GearCategory?.Name;
            }

            return ($"{(includeBrand ? GetBrandName() : null)} {typeName}").Trim();
        }
    }
}
