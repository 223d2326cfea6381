using System.Drawing;

namespace org.symefen.lumos.Kernel.Input.v2
{
    // first form, written for issue 7; the owning area completes it: LumosLIB.Tools.ColorTools.FormatColor
    // (issue 4) is the same; once ColorTools.cs is in the build this file can go.
    internal static class ColorFormatting
    {
        /// <summary>
        /// "R;G;B", as ColorTools.FormatColor writes a colour.
        /// </summary>
        public static string FormatColor(this Color c)
        {
            return string.Format("{0};{1};{2}", c.R, c.G, c.B);
        }
    }
}
