// Stand-in for FFImageLoading.Transformations: the circle crop and colour fill the views add. Plain: they keep their
// settings (nothing is drawn).
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public CircleTransformation()
            : this(0, null)
        {
        }

        public CircleTransformation(double borderSize, string borderHexColor)
        {
            BorderSize = borderSize;
            BorderHexColor = borderHexColor;
        }

        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }

        public string Key => $"CircleTransformation,borderSize={BorderSize},borderHexColor={BorderHexColor}";
    }

    public class ColorFillTransformation : ITransformation
    {
        public ColorFillTransformation(string hexColor) => HexColor = hexColor;

        public string HexColor { get; set; }

        public string Key => $"ColorFillTransformation,hexColor={HexColor}";
    }
}
