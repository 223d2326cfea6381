using System.Drawing;
using System.IO;

namespace LumosLIB.Properties
{
    /// <summary>
    /// The library's embedded resources: the vendor colour lists (CSV lines "id;colour;name", the
    /// colour as "#bbggrr" or a colour name), read from the files beside this one that Kernel.csproj
    /// embeds under their own names. The art of rotatingLogo (the animated logo shown when a macro
    /// board is connected) is missing from the tree, so it is a blank placeholder image.
    /// </summary>
    internal static class Resources
    {
        internal static byte[] COLOR_Standard => read("COLOR_Standard.csv");
        internal static byte[] COLOR_Lee => read("COLOR_Lee.csv");
        internal static byte[] COLOR_Chromagel => read("COLOR_Chromagel.csv");
        internal static byte[] COLOR_Supergel => read("COLOR_Supergel.csv");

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

        private static byte[] read(string name)
        {
            using (Stream s = typeof(Resources).Assembly.GetManifestResourceStream(name))
            {
                if (s == null) return null;
                using (var ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }
    }
}
