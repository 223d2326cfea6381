using System;
using System.Drawing;

namespace LumosLIB.Tools
{
    /// <summary>
    /// classed for storing HSL-values (Hue-value in degree, Saturation and Luminance in percentage)
    /// </summary>
    public class HSL
    {
        /// <summary>
        /// Hue-value in degree, range 0..360
        /// </summary>
        public decimal H { get; set; }

        /// <summary>
        /// Saturation value in percentage, range 0..100%
        /// </summary>
        public decimal S { get; set; }

        /// <summary>
        /// Luminance value in percentage, range 0..100%
        /// </summary>
        public decimal L { get; set; }

        public HSL()
        { }
    }

    public static class HSLConverter
    {
        /**
         * @method getRGBFromColor
         * @param {Color} color
         *   the color
         */

        private static RGB GetRGBFromColor(Color color)
        {
            return new RGB {R = ((decimal)color.R) / 255, G = ((decimal)color.G) / 255, B = ((decimal)color.B) / 255};
        }

        /**
         * @method getL
         * @param {number} max
         *  the maximum rgb value
         * @param {number} min
         *  the minimum rgb value
         */

        private static decimal GetL(decimal max, decimal min)
        {
            return ( max + min ) / 2;
        }

        /**
         * @method getH
         * @param {RGB} rgb
         * @param {number} max
         *  the maximum rgb value
         * @param {number} chroma
         *  the calculated chroma value
         */

        private static decimal GetH(RGB rgb, decimal max, decimal chroma)
        {
            decimal h;
            if (rgb.R == max)
            {
                h = (rgb.G - rgb.B) / chroma;
            }
            else if (rgb.G == max)
            {
                h = ((rgb.B - rgb.R) / chroma + 2);
            }
            else
            {
                h = ((rgb.R - rgb.G) / chroma + 4);
            }

            // Adding 6 makes negative sectors positive, because decimal % keeps the sign of the
            // dividend. Magenta (1,0,1) gives h = -1, and 60 * 5 = 300 degrees.
            return 60 * ((h + 6) % 6);
        }

        /**
         * @method getS
         * @param {number} l
         *  the luminance value
         * @param {number} chroma
         *  the calculated chroma value
         */

        private static decimal GetS(decimal l, decimal chroma)
        {
            return (l <= ((decimal)0.5)) ? (chroma / (2 * l)) : (chroma / (2 - 2 * l));
        }


        /// <summary>
        /// Expects S and L as 0..1 fractions, as Convert(Color) produces them, and turns H into a
        /// fraction of a full circle. For H 0, S 1, L 0.5: t2 = 1, t1 = 0, giving (1,0,0).
        /// </summary>
        private static RGB GetRGBFromHSLWithChroma(HSL hsl)
        {
            decimal t2;
            decimal h = hsl.H / 360M;
            t2 = hsl.L < ((decimal)0.5) ? hsl.L * ( hsl.S + 1 ) : hsl.L + hsl.S - hsl.L * hsl.S;
            var t1 = hsl.L * 2 - t2;
            return new RGB { R = ComponentFromHue(t1, t2, h + 0.3333333333333333333333333333M), G = ComponentFromHue(t1, t2, h), B = ComponentFromHue(t1, t2, h - 0.3333333333333333333333333333M) };
        }

        private static decimal ComponentFromHue(decimal m1, decimal m2, decimal h)
        {
            // Wraps the offsets into 0..1, for example -1/3 becomes 2/3. The component rises over
            // the first sixth, stays at m2 up to one half, falls until two thirds, and is m1
            // beyond that.
            h = (h + 1) % 1;
            if (h * 6 < 1) return m1 + (m2 - m1) * 6 * h;
            if (h * 2 < 1) return m2;
            if (h * 3 < 2) return m1 + (m2 - m1) * (0.6666666666666666666666666667M - h) * 6;
            return m1;
        }

        /// <summary>
        /// Convert a HSL-value to a Color-value
        /// </summary>
        public static Color Convert(HSL hsl)
        {
            var color = new RGB();
            // Zero saturation is gray: every channel equals L, and hue is ignored.
            if (hsl.S == 0)
            {
                color.R = color.G = color.B = hsl.L;
            }
            else
            {
                color = GetRGBFromHSLWithChroma(hsl);
            }
            return color.ToColor();
        }

        /// <summary>
        /// Convert a Color-value to a HSL value
        /// </summary>
        public static HSL Convert(Color color)
        {
            var hsl = new HSL();
            var rgb = GetRGBFromColor(color);
            decimal min, max;
            max = Math.Max(Math.Max(rgb.R, rgb.G), rgb.B);  //  highest
            min = Math.Min(Math.Min(rgb.R, rgb.G), rgb.B);  //  lowest
            decimal chroma = max - min;

            hsl.L = GetL(max, min);

            // For grays, H and S keep their default of 0.
            if (chroma != 0) //  not a gray and not black
            {
                hsl.H = GetH(rgb, max, chroma);
                hsl.S = GetS(hsl.L, chroma);
            }
            return hsl;
        }
    }
}
