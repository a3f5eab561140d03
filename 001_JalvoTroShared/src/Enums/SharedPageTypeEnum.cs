/*
 * Shared page kinds from Trip 1 to UserVessel 12, plus a text parser.
 */
using System;

namespace JalvoTro.Shared.Enums
{
    public enum SharedPageTypeEnum
    {
        Trip = 1,
        Photo = 2,
        Catch,
        Waypoint,
        UserBait,
        UserFly,
        UserLine,
        UserLure,
        UserReel,
        UserRig,
        UserRod,
        UserVessel
    }

    static public class SharedPageTypeEnumHelper
    {
        static public SharedPageTypeEnum StringToSharedPageTypeEnum(string value)
        {
            // Case is ignored and numeric text also parses, so "trip" and "1" both give Trip;
            // other text, or null, throws IndexOutOfRangeException.
            if (Enum.TryParse<SharedPageTypeEnum>(value, true, out var pageType))
            {
                return pageType;
            }
            else throw new IndexOutOfRangeException("Bad value for page type");
        }
    }
}
