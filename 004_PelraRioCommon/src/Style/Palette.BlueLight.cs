/*
 * Defines the light blue colour scheme. The page, text and button palettes are nested classes,
 * each a single shared instance made through a private constructor and reached through its static
 * Instance field. The page palette links to the text and button palettes, and several roles reuse
 * the same blue.
 */
using System.Drawing;

namespace PelraRio.Common.Style
{
    public class LightBluePalette  : IAppColorPalette
    {
        public IPageColorPalette DefaultPagePalette => PagePalette.Instance;

        
        /// <summary>
        /// Blue shared by the primary, link and pro colours and by both buttons; the value is
        /// rebuilt on each read.
        /// </summary>
        static Color AnglrBlue          => Color.FromArgb(22, 98, 249);
        /// <summary>
        /// Derives from CommonPalette, whose grey, lighter background and darker and lighter blue
        /// colours are used below.
        /// </summary>
        public class PagePalette : CommonPalette, IPageColorPalette
        {
            /// <summary>
            /// The private constructor stops other code making more instances, so this field is the
            /// only one.
            /// </summary>
            public static PagePalette Instance = new PagePalette();
            PagePalette()
            {
            }

            public Color BackgroundColor          => Color.White;
            public Color SecondaryBackgroundColor => Color.FromArgb(242, 242, 242);
            public Color TernaryBackgroundColor   => CommonPalette.LighterBackgroundColor;
            public Color DarkerPrimaryColor       => CommonPalette.AnglrDarkerBlue;
            public Color PrimaryColor             => AnglrBlue;
            public Color SecondaryColor           => CommonPalette.AnglrLightGray;
            public Color LinkTextColor            => AnglrBlue;
            public Color LighterPrimaryColor      => CommonPalette.AnglrLighterBlue;

            public ITextColorPalette   PrimaryTextPalette    => LightBluePalette.PrimaryTextPalette.Instance;
            public ITextColorPalette   SecondaryTextPalette  => LightBluePalette.SecondaryTextPalette.Instance;
            public IButtonColorPalette PrimaryButtonPalette  => LightBluePalette.PrimaryButtonPalette.Instance;
            public IButtonColorPalette SecondaryButtonPalette => LightBluePalette.SecondaryButtonPalette.Instance;
            /// <summary>
            /// Luma of this green is about 15.2 + 121.5 + 9.3 = 146.1, which is 180 or less, so the
            /// text palettes switch to their inverted colour on it.
            /// </summary>
            public Color LiveColor    => Color.FromArgb(51, 207, 82);
            public Color ZaldevanProColor => AnglrBlue;
        }

        public class PrimaryTextPalette : ITextColorPalette
        {
            public static PrimaryTextPalette Instance = new PrimaryTextPalette();

            PrimaryTextPalette()
            {
            }

            public Color Color         => Color.FromArgb(50, 50, 50);
            public Color InvertedColor => Color.White;
            /// <summary>
            /// Returns the same grey as Color, so selected text looks the same as normal text.
            /// </summary>
            public Color SelectedColor => Color;

            /// <summary>
            /// Text switches to the inverted colour (white) only on dark backgrounds, where luma
            /// is 180 or less. White gives 255, so it does not switch, and (242, 242, 242) gives 242,
            /// so it does not switch either.
            /// </summary>
            public bool ShouldUseInvertedColorForBackground(Color backgroundColor) =>
                backgroundColor.LumaValue() <= 180;
        }

        public class SecondaryTextPalette : ITextColorPalette
        {
            public static SecondaryTextPalette Instance = new SecondaryTextPalette();
            SecondaryTextPalette()
            {
            }

            public Color Color         => Color.FromArgb(112, 112, 112);
            public Color InvertedColor => Color.White;
            public Color SelectedColor => Color;

            /// <summary>
            /// Uses the same threshold as the primary text palette: luma of 180 or less selects the
            /// inverted colour.
            /// </summary>
            public bool ShouldUseInvertedColorForBackground(Color backgroundColor) =>
                backgroundColor.LumaValue() <= 180;
        }

        public class PrimaryButtonPalette : IButtonColorPalette
        {
            public static PrimaryButtonPalette Instance = new PrimaryButtonPalette();

            PrimaryButtonPalette()
            {
            }
            
            /// <summary>
            /// Text palettes invert on this background: luma is 22 × 0.299 + 98 × 0.587 + 249 ×
            /// 0.114 ≈ 92.5, which is 180 or less.
            /// </summary>
            public Color BackgroundColor => AnglrBlue;
            public Color BorderColor     => BackgroundColor;
            public Color TextColor       => Color.White;
        }

        public class SecondaryButtonPalette : IButtonColorPalette
        {
            public static SecondaryButtonPalette Instance = new SecondaryButtonPalette();
            SecondaryButtonPalette()
            {
            }

            /// <summary>
            /// Same RGB as the shared blue with alpha 25 of 255, about 10% opaque; LumaValue
            /// ignores alpha, so it still scores about 92.5.
            /// </summary>
            public Color BackgroundColor => Color.FromArgb(25, 22, 98, 249);
            public Color BorderColor     => AnglrBlue;
            public Color TextColor       => AnglrBlue;
        }
    }
}
