using System;
using System.Drawing;

namespace LumosLIB.Tools
{
    /// <summary>
    /// RGB-values as fractions, range 0..1 each
    /// </summary>
    public class RGB
    {
        public decimal R { get; set; }
        public decimal G { get; set; }
        public decimal B { get; set; }

        public RGB()
        { }

        /// <summary>
        /// Scales each component to 0..255 (rounded, limited to the range); the result is opaque.
        /// </summary>
        public Color ToColor()
        {
            return Color.FromArgb(ToByte(R), ToByte(G), ToByte(B));
        }

        private static int ToByte(decimal v)
        {
            return LumosTools.Limit((int)Math.Round(v * 255, MidpointRounding.AwayFromZero), 0, 255);
        }
    }
}
