using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace LumosLIB.Tools
{
    public static class ImageTools
    {
        /// <summary>
        /// Reads the width and height of the image in the stream without decoding its pixels.
        /// </summary>
        public static Size GetDimensions(BinaryReader reader)
        {
            using (Image image = Image.FromStream(reader.BaseStream, false, false))
                return image.Size;
        }

        /// <summary>
        /// Converts the icon to a 32bpp bitmap.
        /// </summary>
        public static Image IconToImage(this Icon icon)
        {
            return icon.ToBitmap();
        }

        /// <summary>
        /// Returns a new bitmap of the given size; with keepAspectRatio the image is scaled to fit
        /// into width x height and the bitmap takes the scaled size.
        /// </summary>
        public static Image Resize(this Image image, int width, int height, InterpolationMode mode, bool keepAspectRatio)
        {
            if (keepAspectRatio)
            {
                double scale = System.Math.Min((double)width / image.Width, (double)height / image.Height);
                width = System.Math.Max(1, (int)(image.Width * scale));
                height = System.Math.Max(1, (int)(image.Height * scale));
            }
            Bitmap result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            {
                g.InterpolationMode = mode;
                g.DrawImage(image, 0, 0, width, height);
            }
            return result;
        }
    }
}
