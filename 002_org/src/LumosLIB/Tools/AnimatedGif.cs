using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace LumosLIB.Tools
{
    /// <summary>
    /// The frames of an animated GIF, each as a bitmap of its own; an image with no time frames
    /// gives one frame.
    /// </summary>
    public class AnimatedGif
    {
        private readonly List<AnimatedGifFrame> frames = new List<AnimatedGifFrame>();

        public AnimatedGif(Bitmap gif)
        {
            // Selecting a frame changes the image, so the frames are copied out under a lock.
            lock (gif)
            {
                if (!gif.FrameDimensionsList.Contains(FrameDimension.Time.Guid))
                {
                    frames.Add(new AnimatedGifFrame(new Bitmap(gif)));
                    return;
                }
                var count = gif.GetFrameCount(FrameDimension.Time);
                for (var i = 0; i < count; i++)
                {
                    gif.SelectActiveFrame(FrameDimension.Time, i);
                    frames.Add(new AnimatedGifFrame(new Bitmap(gif)));
                }
                gif.SelectActiveFrame(FrameDimension.Time, 0);
            }
        }

        public IEnumerable<AnimatedGifFrame> Frames => frames.AsReadOnly();
    }

    public class AnimatedGifFrame
    {
        public AnimatedGifFrame(Image image)
        {
            Image = image;
        }

        public Image Image { get; }
    }
}
