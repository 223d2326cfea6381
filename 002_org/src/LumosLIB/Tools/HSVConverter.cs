/*
 * Turns a System.Drawing colour into hue, saturation and value, and HSV back into RGB fractions;
 * HSVtoRGB(HSV) only unpacks its argument into the numeric overload.
 */
using System;
using System.Drawing;

namespace LumosLIB.Tools
{
    /// <summary>
    /// Converts between System.Drawing colours and HSV (hue 0..360, saturation and value 0..1).
    /// </summary>
    public static class HSVConverter
    {
        /// <summary>
        /// Grays (and black) get hue 0 and saturation 0.
        /// </summary>
        public static HSV ColortoHSV(Color color)
        {
            // Channels are scaled to 0..1 so that value equals the largest channel; e.g. (255,
            // 128, 0) gives r = 1, g ≈ 0.502, b = 0, max 1 and chroma 1.
            double r = color.R / 255d, g = color.G / 255d, b = color.B / 255d;
            double max = Math.Max(r, Math.Max(g, b));
            double min = Math.Min(r, Math.Min(g, b));
            double chroma = max - min;

            double h = 0;
            if (chroma > 0)
            {
                // The largest channel picks the 60° sector: red around 0, green around 2, blue
                // around 4; the example gives h = 0.502, so hue ≈ 30°, s = 1, v = 1.
                if (max == r) h = (g - b) / chroma;
                else if (max == g) h = (b - r) / chroma + 2;
                else h = (r - g) / chroma + 4;
                // Adding 6 before the modulo lifts the negative results of the red branch: r = 1,
                // g = 0, b = 0.5 gives -0.5, then 5.5, so hue 330.
                h = 60 * ((h + 6) % 6);
            }
            double s = max == 0 ? 0 : chroma / max;
            return new HSV(h, s, max);
        }

        public static RGB HSVtoRGB(HSV hsv)
        {
            return HSVtoRGB(hsv.H, hsv.S, hsv.V);
        }

        /// <summary>
        /// The hue is wrapped into 0..360 (360 is red again); saturation and value are limited to
        /// 0..1.
        /// </summary>
        public static RGB HSVtoRGB(double h, double s, double v)
        {
            s = LumosTools.Limit(s, 0, 1);
            v = LumosTools.Limit(v, 0, 1);
            // A double modulo keeps negative hues in range: -30 gives -30, then 330; 360 gives 0.
            h = ((h % 360) + 360) % 360;

            double c = v * s;
            double hs = h / 60;
            // x is the middle channel before the offset m; it rises and falls linearly inside each
            // 60° sector.
            double x = c * (1 - Math.Abs(hs % 2 - 1));
            double r, g, b;
            // The wrapped hue is below 360, so hs is below 6 and the default case covers only
            // sector 5 (300°..360°).
            switch ((int)hs)
            {
                case 0: r = c; g = x; b = 0; break;
                case 1: r = x; g = c; b = 0; break;
                case 2: r = 0; g = c; b = x; break;
                case 3: r = 0; g = x; b = c; break;
                case 4: r = x; g = 0; b = c; break;
                default: r = c; g = 0; b = x; break;
            }
            // m lifts all three channels so the largest equals v and the smallest equals v - c.
            double m = v - c;
            return new RGB { R = (decimal)(r + m), G = (decimal)(g + m), B = (decimal)(b + m) };
        }
    }
}
