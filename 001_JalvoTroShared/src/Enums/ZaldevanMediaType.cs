using System.ComponentModel;

namespace JalvoTro.Shared.Enums
{
    /// <summary>
    /// Description texts match member names exactly.
    /// </summary>
    public enum ZaldevanMediaType
    {
        [Description("Gear")]
        Gear,

        [Description("BodyOfWaterThumbnail")]
        BodyOfWaterThumbnail
    }
}
