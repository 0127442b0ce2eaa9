using System;
using System.Windows.Media.Imaging;

namespace NGSolutionGlobals
{
    /// <summary>
    /// An image captured on the image settings screen, with the settings it was taken with.
    /// </summary>
    public class ImageSettings
    {
        public ImageSettings(BitmapSource image, Scanner configuration, object rawImage, GlobalEnumerations.ImageTypes imageType)
        {
            Image = image;
            Configuration = configuration;
            RawImage = rawImage;
            ImageType = imageType;
            TimeStamp = DateTime.Now;
        }

        public BitmapSource Image { get; private set; }
        public Scanner Configuration { get; private set; }
        public object RawImage { get; private set; }
        public GlobalEnumerations.ImageTypes ImageType { get; private set; }
        public DateTime TimeStamp { get; private set; }
    }
}
