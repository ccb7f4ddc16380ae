using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;

namespace RAWanizer
{
    /// <summary>
    /// Resizing and saving of images
    /// </summary>
    public static class ImageUtilities
    {
        /// <summary>
        /// Fits the image into maxWidth x maxHeight keeping its aspect ratio. Without enlarge a
        /// smaller image keeps its size.
        /// </summary>
        public static Image ResizeImageProportional(Image image, int maxWidth, int maxHeight, bool enlarge)
        {
            double ratio = Math.Min((double)maxWidth / image.Width, (double)maxHeight / image.Height);
            if (!enlarge && ratio > 1)
            {
                ratio = 1;
            }
            int width = Math.Max(1, (int)Math.Round(image.Width * ratio));
            int height = Math.Max(1, (int)Math.Round(image.Height * ratio));

            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, width, height);
            }
            return result;
        }

        /// <summary>
        /// Saves the image as a JPEG of the quality given (0 to 100)
        /// </summary>
        public static void SaveJpeg(string path, Image image, long quality)
        {
            ImageCodecInfo jpegCodec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);
            image.Save(path, jpegCodec, parameters);
        }
    }
}
