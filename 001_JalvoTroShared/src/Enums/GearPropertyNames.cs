/*
 * Groups string keys for gear properties into nested structs that act only as named scopes. Each
 * key is built at compile time from its struct's private prefix and a suffix, so Rod.Power is
 * "Rod.Power" and Vessel.Hin is "Vessel.Hin". Because every member is const, the keys can serve as
 * switch labels and attribute arguments.
 */
namespace JalvoTro.Shared.Enums
{
    public struct GearPropertyNames
    {
        // Common GearItem
        public struct Common
        {
            /// <summary>
            /// Kept private so that only the composed keys are visible; every key in this struct
            /// begins with "Common.".
            /// </summary>
            private const string Base = "Common.";
            public const string CustomBrand = Base + "CustomBrand";
            public const string CustomModel = Base + "CustomModel";
            public const string CustomColor = Base + "CustomColor";
            public const string MacAddress = Base + "MacAddress";
        }

        // Vessel
        public struct Vessel
        {
            private const string Base = "Vessel.";
            public const string Hin = Base + "Hin";
            public const string ModelYear = Base + "ModelYear";
            public const string CustomPaddle = Base + "CustomPaddle";
            public const string CustomPfd = Base + "CustomPfd";
            public const string Mods = Base + "Mods";
        }

        // Reel
        public struct Reel
        {
            private const string Base = "Reel.";
            public const string GearRatio = Base + "GearRatio";
            public const string ModelNumber = Base + "ModelNumber";
        }

        // Rod
        public struct Rod
        {
            private const string Base = "Rod.";
            public const string Power = Base + "Power";
            public const string LengthInches = Base + "LengthInches";
            /// <summary>
            /// The field name does not match the key here: the result is "Rod.Fly.Weight", a key
            /// with two dots.
            /// </summary>
            public const string FlyRodWeight = Base + "Fly.Weight";
            public const string Action = Base + "Action";
        }

        public struct Line
        {
            private const string Base = "Line.";
            /// <summary>
            /// The result is "Line.Test"; the field name repeats the scope, but the key does not.
            /// </summary>
            public const string LineTest = Base + "Test";
            public const string ColorId = Base + "ColorId";
        }

        public struct Lure
        {
            private const string Base = "Lure.";
            public const string Size = Base + "Size";
            public const string SizeUnit = Base + "SizeUnit";
            public const string PrimaryColorId = Base + "PrimaryColorId";
            public const string SecondaryColorId = Base + "SecondaryColorId";
        }

        public struct Fly
        {
            private const string Base = "Fly.";
            public const string Size = Base + "Size";
        }

        public struct Bait
        {
            private const string Base = "Bait.";
            /// <summary>
            /// These field names match Lure's size keys, but the prefix keeps "Bait.Size" distinct
            /// from "Lure.Size".
            /// </summary>
            public const string Size = Base + "Size";
            public const string SizeUnit = Base + "SizeUnit";
        }

        public struct Combo
        {
            private const string Base = "Combo.";
            /// <summary>
            /// The combo keys name item ids for the rod, the reel and the line, one key each.
            /// </summary>
            public const string RodGearItemId = Base + "RodGearItemId";
            public const string ReelGearItemId = Base + "ReelGearItemId";
            public const string LineGearItemId = Base + "LineGearItemId";
        }
    }
}
