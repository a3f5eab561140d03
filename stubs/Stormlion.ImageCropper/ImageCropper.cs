// Stand-in for Stormlion.ImageCropper: there is no cropping screen here. Show records the request in
// LastShown and returns; the host finishes it by calling the Success or Faiure callback it holds.
using System;
using Xamarin.Forms;

namespace Stormlion.ImageCropper
{
    public class ImageCropper
    {
        public enum CropShapeType
        {
            Rectangle,
            Oval
        }

        public static ImageCropper LastShown { get; private set; }

        public CropShapeType CropShape { get; set; }
        public int AspectRatioX { get; set; }
        public int AspectRatioY { get; set; }
        public Action<string> Success { get; set; }
        public Action Faiure { get; set; }
        public string ImagePath { get; private set; }

        public void Show(Page page, string imageFile = null)
        {
            ImagePath = imageFile;
            LastShown = this;
        }
    }
}

namespace Stormlion.ImageCropper.Droid
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}
