/*
 * Units for tackle sizes. Each description is the short display symbol, such as "oz".
 */
using PelraRio.Common.Models.Interaction;

namespace PelraRio.Common.Models.Enums
{
    public enum TackleUnitOfMeasurement
    {
        [EnumDescription("in")]
        Inches,
        [EnumDescription("#")]
        Number,
        [EnumDescription("oz")]
        Ounces,
    }
}
