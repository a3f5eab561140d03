/*
 * A user's rig, made of an optional rod, reel and line. The display name, description and image
 * each prefer the rig's own data. When that is missing, they fall back to the components in rod,
 * reel, line order. The rig reports no brand of its own, and ContainsBrand checks each component's
 * brand instead.
 */
using JalvoTro.Shared.Enums;
using System;

namespace PelraRio.Domain.UserGear
{
    public class UserRig : UserGear
    {
        public string Name { get; set; }
        public UserLine UserLine { get; set; }
        public UserReel UserReel { get; set; }
        public UserRod UserRod { get; set; }

        public override string GetDisplayName(bool includeBrand = false)
        {
            // Only the first available source is used: a non-blank Name, else the rod, else the
            // reel, else the line. Because the branches are else-if, a rod whose name is blank
            // still stops the search, and the reel is not tried. With nothing attached and no
            // Name, the result is an empty string.
            var displayName = string.Empty;
            if (!string.IsNullOrWhiteSpace(Name))
            {
                displayName = Name;
            }
            else if (UserRod != null && string.IsNullOrWhiteSpace(displayName))
            {
                displayName = UserRod.GetDisplayName(includeBrand);
            }
            else if (UserReel != null && string.IsNullOrWhiteSpace(displayName))
            {
                displayName = UserReel.GetDisplayName(includeBrand);
            }
            else if (UserLine != null && string.IsNullOrWhiteSpace(displayName))
            {
                displayName = UserLine.GetDisplayName(includeBrand);
            }

            return displayName;
        }

        public override string GetBrandName()
        {
            return null;
        }

        public string GetDisplayDescription()
        {
            // Component names are requested with their brand, unlike the default of
            // GetDisplayName.
            var rodName = UserRod?.GetDisplayName(true);
            var reelName = UserReel?.GetDisplayName(true);
            var lineName = UserLine?.GetDisplayName(true);

            // Each present part is appended with a trailing ", ". For example, a rod "X 7ft" and a
            // line "Y 10lb" with no reel or notes give "X 7ft, Y 10lb, ".
            string desc = string.Empty;
            if (!string.IsNullOrWhiteSpace(rodName))
            {
                desc += rodName + ", ";
            }

            if (!string.IsNullOrWhiteSpace(reelName))
            {
                desc += reelName + ", ";
            }

            if (!string.IsNullOrWhiteSpace(lineName))
            {
                desc += lineName + ", ";
            }

            if (!string.IsNullOrWhiteSpace(Notes))
            {
                desc += Notes;
            }

            // The trims remove the last separator, turning "X 7ft, Y 10lb, " into "X 7ft, Y 10lb".
            // They also strip commas or spaces at either end of the notes.
            return desc.Trim().TrimEnd(',', ' ').TrimStart(',', ' ');
        }

        /// <summary>
        /// Returns true only with the rig's own ImageUrl. Otherwise it passes on the first
        /// component tuple whose image is non-blank, unchanged. If there is none, it returns an
        /// empty string with false.
        /// </summary>
        public override (string, bool) GetPreferredDisplayImage()
        {
            if (!string.IsNullOrWhiteSpace(ImageUrl))
                return (ImageUrl, true);

            var rodImage = UserRod?.GetPreferredDisplayImage();
            if (!string.IsNullOrWhiteSpace(rodImage?.Item1))
                return rodImage.Value;

            var reelImage = UserReel?.GetPreferredDisplayImage();
            if (!string.IsNullOrWhiteSpace(reelImage?.Item1))
                return reelImage.Value;

            var lineImage = UserLine?.GetPreferredDisplayImage();
            if (!string.IsNullOrWhiteSpace(lineImage?.Item1))
                return lineImage.Value;

            return (string.Empty, false);
        }

        /// <summary>
        /// Reports Rig whatever components are attached.
        /// </summary>
        public override GearType GearType => GearType.Rig;

        public bool ContainsBrand(long? brandId)
        {
            // The rod and line brands are read through the Rod and Line views, but the reel brand
            // is read from GearFamily directly. Null propagation makes a missing component compare
            // as null. So when brandId is null, the result is true whenever any component, or its
            // brand, is absent.
            return UserRod?.Rod?.Brand?.Id == brandId || UserReel?.GearFamily?.Brand?.Id == brandId || UserLine?.Line?.Brand?.Id == brandId;
        }
    }
}
