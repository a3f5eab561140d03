/*
 * Holds the dark blue theme's colors as System.Drawing.Color values. CommonPalette carries the
 * shared static colors, and ChartColors carries four series colors. DarkBlueColorPalette exposes
 * one page palette. That page palette links to the text and button palettes through each nested
 * class's single Instance. Every property is expression-bodied, so each read builds a fresh Color,
 * or a fresh ChartColors for ChartColors. The palettes keep no mutable state.
 */
using System.Drawing;

namespace PelraRio.Common.Style
{
    public class CommonPalette
    {
        /// <summary>
        /// A new ChartColors object is created on every read. The colors it returns never change,
        /// so callers can't tell the objects apart.
        /// </summary>
        public IChartColors ChartColors => new ChartColors();
        public static Color AnglrLightGray => Color.FromArgb(112, 112, 112);
        public static Color AnglrDarkerBlue => Color.FromArgb(37, 102, 240);
        public static Color AnglrLighterBlue => Color.FromArgb(146, 178, 246);
        public static Color LighterBackgroundColor => Color.FromArgb(225, 225, 225);
    }

    public class ChartColors : IChartColors
    {
        public Color Color1 => Color.FromArgb(77, 200, 109);
        public Color Color2 => Color.FromArgb(224, 6, 64);
        public Color Color3 => Color.FromArgb(22, 98, 249);
        public Color Color4 => Color.FromArgb(255, 197, 58);
    }
    
    public class DarkBlueColorPalette : IAppColorPalette
    {
        /// <summary>
        /// Private to DarkBlueColorPalette, but the nested palettes can still read it because
        /// nested classes may use the enclosing type's private members.
        /// </summary>
        private static Color AnglrBlue => Color.FromArgb(82, 134, 237);
        
        public IPageColorPalette DefaultPagePalette => PagePalette.Instance;
        
        /// <summary>
        /// Inheriting CommonPalette lets the properties below use AnglrLightGray, AnglrLighterBlue,
        /// AnglrDarkerBlue and LighterBackgroundColor without qualification.
        /// </summary>
        public class PagePalette : CommonPalette, IPageColorPalette
        {
            /// <summary>
            /// The private constructor leaves Instance as the only object, so every page shares one
            /// palette.
            /// </summary>
            private PagePalette() { }
            public static PagePalette Instance = new PagePalette();
            
            public Color BackgroundColor => Color.FromArgb(22, 22, 22);
            public Color SecondaryBackgroundColor => Color.FromArgb(28, 28, 28);
            public Color TernaryBackgroundColor => LighterBackgroundColor;
            public Color PrimaryColor => AnglrBlue;
            public Color SecondaryColor => AnglrLightGray;
            public Color LinkTextColor => AnglrBlue;
            public Color LighterPrimaryColor => AnglrLighterBlue;
            public Color DarkerPrimaryColor => AnglrDarkerBlue;
            
            /// <summary>
            /// The full name is needed here because inside PagePalette the bare name
            /// PrimaryTextPalette would resolve to this property rather than to the nested class.
            /// </summary>
            public ITextColorPalette PrimaryTextPalette => DarkBlueColorPalette.PrimaryTextPalette.Instance;
            public ITextColorPalette SecondaryTextPalette => DarkBlueColorPalette.SecondaryTextPalette.Instance;
            public IButtonColorPalette PrimaryButtonPalette => DarkBlueColorPalette.PrimaryButtonPalette.Instance;
            public IButtonColorPalette SecondaryButtonPalette => DarkBlueColorPalette.SecondaryButtonPalette.Instance;
            // END - IPageColorPalette

            public Color LiveColor => Color.FromArgb(51, 207, 82);
            public Color ZaldevanProColor => AnglrBlue;
        }
        
        public class PrimaryTextPalette : ITextColorPalette
        {
            private PrimaryTextPalette() { }
            public static PrimaryTextPalette Instance = new PrimaryTextPalette();
            
            public Color Color => Color.White;
            public Color InvertedColor => Color.Black;
            /// <summary>
            /// Selected text uses the same color as normal text, so this palette draws no
            /// difference for selection.
            /// </summary>
            public Color SelectedColor => Color;
            
            /// <summary>
            /// Returns true only when the background's luma is strictly above 180; exactly 180
            /// keeps the normal Color.
            /// </summary>
            public bool ShouldUseInvertedColorForBackground(Color backgroundColor) =>
                backgroundColor.LumaValue() > 180;
        }
        
        public class SecondaryTextPalette : ITextColorPalette
        {
            private SecondaryTextPalette() { }
            public static SecondaryTextPalette Instance = new SecondaryTextPalette();
            
            public Color Color => Color.FromArgb(177, 177, 177);
            public Color InvertedColor => Color.Black;
            public Color SelectedColor => Color;
            
            public bool ShouldUseInvertedColorForBackground(Color backgroundColor) =>
                backgroundColor.LumaValue() > 180;
        }
        
        // Primary colors == #568EFE (hopefully)
        public class PrimaryButtonPalette : IButtonColorPalette
        {
            private PrimaryButtonPalette() { }
            public static PrimaryButtonPalette Instance = new PrimaryButtonPalette();
            
            public Color BackgroundColor => Color.FromArgb(86, 142, 254);
            public Color BorderColor => BackgroundColor;
            public Color TextColor => Color.FromArgb(23, 23, 23);
        }
        
        public class SecondaryButtonPalette : IButtonColorPalette
        {
            private SecondaryButtonPalette() { }
            public static SecondaryButtonPalette Instance = new SecondaryButtonPalette();
            
            /// <summary>
            /// The alpha of 25 out of 255, about 10 percent, gives a faint tint of the primary
            /// button's blue (86, 142, 254) behind the solid blue border.
            /// </summary>
            public Color BackgroundColor => Color.FromArgb(25, 86, 142, 254);
            public Color BorderColor => AnglrBlue;
            public Color TextColor => Color.FromArgb(86, 142, 254);
        }
    }
}
