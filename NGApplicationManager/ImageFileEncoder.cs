using System.IO;
using System.Windows.Media.Imaging;

namespace NGApplicationManager
{
    /// <summary>
    /// Re-encodes an image with WPF's imaging classes. Kept apart so that the rest of the manager
    /// runs where those classes are missing.
    /// </summary>
    internal static class ImageFileEncoder
    {
        /// <summary>
        /// The image in the format its file extension (bmp, gif, jpg, jpeg, png, tif, tiff) names.
        /// </summary>
        public static byte[] Reencode(byte[] image, string extension)
        {
            BitmapDecoder decoder = BitmapDecoder.Create(new MemoryStream(image), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            BitmapEncoder encoder;
            switch (extension)
            {
                case "bmp":
                    encoder = new BmpBitmapEncoder();
                    break;
                case "gif":
                    encoder = new GifBitmapEncoder();
                    break;
                case "jpg":
                case "jpeg":
                    encoder = new JpegBitmapEncoder();
                    break;
                case "png":
                    encoder = new PngBitmapEncoder();
                    break;
                default:
                    encoder = new TiffBitmapEncoder();
                    break;
            }
            encoder.Frames.Add(BitmapFrame.Create(decoder.Frames[0]));
            using (MemoryStream output = new MemoryStream())
            {
                encoder.Save(output);
                return output.ToArray();
            }
        }
    }
}
