using System;
using Android.Text;
using PelraRio.Common.Models.Interaction;

namespace LorveNex.Droid.Extensions
{
    public static class ConversionExtensions
    {
        /// <summary>
        /// A shared colour as an Android colour, alpha kept.
        /// </summary>
        public static Android.Graphics.Color ToNative(this System.Drawing.Color color)
            => new Android.Graphics.Color(color.R, color.G, color.B, color.A);

        public static float ToDegrees(this float radians)
            => (float)(radians * 180 / Math.PI);

        /// <summary>
        /// The keyboard for each kind of input; punctuated numbers and IP addresses get the phone
        /// pad, which has the dot.
        /// </summary>
        public static InputTypes ToNativeInputType(this TextInputType inputType)
        {
            switch (inputType)
            {
                case TextInputType.Integer:
                    return InputTypes.ClassNumber;
                case TextInputType.Decimal:
                    return InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                case TextInputType.NumberWithPunctuation:
                case TextInputType.IpAddress:
                    return InputTypes.ClassPhone;
                default:
                    return InputTypes.ClassText;
            }
        }
    }
}
