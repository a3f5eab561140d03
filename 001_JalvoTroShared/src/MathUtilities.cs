/*
 * Scales an integer by a ratio without overflowing 32 bits in the product.
 */
namespace JalvoTro.Shared 
{ 
    public static class MathUtilities
    {
        public static int MulDiv(int multiplicand, int numerator, int denominator)
        { 
          // Adding half the denominator rounds the result, so MulDiv(7, 1, 2) gives (7 + 1) / 2 =
          // 4; a zero denominator throws DivideByZeroException.
          return (int) ((((long)multiplicand * numerator) + (denominator>>1)) / denominator);
        }
    }
}
