/*
 * Media kinds with implicit values counted from Gear at 0 to ProfilePicture at 18, so the default
 * value is Gear rather than Unknown or None. Each Description repeats its member name exactly.
 * Because no value is explicit, inserting or reordering a member shifts the value of every member
 * after it.
 */
using System.ComponentModel;

namespace JalvoTro.Shared.Enums
{
    public enum ZaldevanMediaType
    {
        [Description("Gear")]
        Gear,

        [Description("BodyOfWaterThumbnail")]
        BodyOfWaterThumbnail,

        /// <summary>
        /// Unknown is 2 and None is 3, not zero.
        /// </summary>
        [Description("Unknown")]
        Unknown,

        [Description("None")]
        None,

        [Description("Main")]
        Main,

        [Description("Image")]
        Image,

        [Description("Thumb")]
        Thumb,

        [Description("Thumbnail")]
        Thumbnail,

        [Description("Uncompressed")]
        Uncompressed,

        [Description("Shared")]
        Shared,

        [Description("GearItem")]
        GearItem,

        [Description("GearRoot")]
        GearRoot,

        [Description("Manufacturer")]
        Manufacturer,

        [Description("BodyOfWater")]
        BodyOfWater,

        [Description("BodyOfWaterImage")]
        BodyOfWaterImage,

        [Description("ChallengeImage")]
        ChallengeImage,

        [Description("ChallegeLogo")]
        ChallegeLogo,

        [Description("HubGroupHeaderImage")]
        HubGroupHeaderImage,

        [Description("ProfilePicture")]
        ProfilePicture
    }
}
