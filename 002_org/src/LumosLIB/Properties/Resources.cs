using System.Drawing;

namespace LumosLIB.Properties
{
    // first form, written for issue 8; the owning area completes it
    /// <summary>
    /// The library's resources. The art of rotatingLogo (the animated logo shown when a macro board
    /// is connected) is missing from the tree, so it is a blank placeholder image.
    /// </summary>
    internal partial class Resources
    {
        internal static Bitmap rotatingLogo
        {
            get
            {
                var logo = new Bitmap(72, 72);
                using (var g = Graphics.FromImage(logo))
                    g.Clear(Color.Black);
                return logo;
            }
        }
    }
}
