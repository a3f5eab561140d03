using System;
using System.Collections.Generic;
using System.Linq;
using PelraRio.Domain.Gear;
using PelraRio.Domain.UserGear;
using PelraRio.LocalStorage.Models.UserGear;
using Line = PelraRio.Domain.Gear.Line;

namespace PelraRio.Common.Services.Data.Gear.UserGear
{
    public static class UserLineDataExtensions
    {
        #region Object Functions

        /// <summary>
        /// The lookup uses First, so a record whose GearFamilyId matches no line throws
        /// InvalidOperationException rather than yielding null.
        /// </summary>
        public static UserLine ToDomain(this LocalStorage.Models.UserGear.UserGear dataUserLine, IEnumerable<UserGearPropertyValue> propertyValues, IEnumerable<Line> domainLines, IEnumerable<Color> domainColors)
        {
            var domainLine = domainLines.First(l => l.Id == dataUserLine.GearFamilyId);
            return ToDomain(dataUserLine, propertyValues, domainLine, domainColors);
        }

        public static UserLine ToDomain(this LocalStorage.Models.UserGear.UserGear dataUserLine, IEnumerable<UserGearPropertyValue> propertyValues, Line domainLine, IEnumerable<Color> domainColors)
        {
            // The color id is stored as text. int.TryParse returns false on null or non-numeric
            // text, which leaves Color null. For example, "7" parses to 7 and selects the color
            // with Id 7, and First throws if no color has that id.
            var lineColor = propertyValues.ToArray().PropVal("Line.ColorId");
            var colorIdParsed = int.TryParse(lineColor, out var tryColorId);
            Color colorDomain = null;
            if (colorIdParsed)
            {
                colorDomain = domainColors.First(c => c.Id == tryColorId);
            }

            return ToDomain(dataUserLine, propertyValues, domainLine, colorDomain);
        }

        public static UserLine ToDomain(this LocalStorage.Models.UserGear.UserGear dataUserLine, IEnumerable<UserGearPropertyValue> propertyValues, Line domainLine, Color domainColor)
        {
            // Only this overload checks for a null record, and it returns null rather than
            // throwing.
            if (dataUserLine is null) return null;

            var userLine = new UserLine();
            // CopyCommonValues fills the shared user-gear fields from the record and the resolved
            // line before the line-specific values are set.
            dataUserLine.CopyCommonValues(userLine, domainLine);

            userLine.Color = domainColor;
            // These keys must match the ones UserLineDataService.SaveProperties writes, or the
            // values read back as whatever PropVal gives for an absent key.
            userLine.LineTest = propertyValues.ToArray().PropVal("Line.Test");
            userLine.CustomLine = propertyValues.ToArray().PropVal("Common.CustomModel");
            userLine.CustomBrand = propertyValues.ToArray().PropVal("Common.CustomBrand");

            return userLine;
        }


        #endregion Object Functions
    }
}
