using System;
using System.Drawing;

namespace LumosLIB.Tools
{
    /// <summary>
    /// CIE L*a*b* colour (D65 white point), made from an sRGB colour.
    /// </summary>
    public struct Lab
    {
        public double L { get; }
        public double A { get; }
        public double B { get; }

        public Lab(Color c)
        {
            // sRGB -> linear RGB -> XYZ (D65)
            double r = Linear(c.R), g = Linear(c.G), b = Linear(c.B);
            double x = (r * 0.4124564 + g * 0.3575761 + b * 0.1804375) / 0.95047;
            double y = (r * 0.2126729 + g * 0.7151522 + b * 0.0721750) / 1.0;
            double z = (r * 0.0193339 + g * 0.1191920 + b * 0.9503041) / 1.08883;

            double fx = F(x), fy = F(y), fz = F(z);
            L = 116 * fy - 16;
            A = 500 * (fx - fy);
            B = 200 * (fy - fz);
        }

        /// <summary>
        /// CIE76 colour difference (Euclidean distance in L*a*b*).
        /// </summary>
        public static double Distance(Lab a, Lab b)
        {
            return Math.Sqrt(Math.Pow(a.L - b.L, 2) + Math.Pow(a.A - b.A, 2) + Math.Pow(a.B - b.B, 2));
        }

        private static double Linear(byte v)
        {
            double c = v / 255d;
            return c <= 0.04045 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
        }

        private static double F(double t)
        {
            return t > 216d / 24389 ? Math.Pow(t, 1d / 3) : (24389d / 27 * t + 16) / 116;
        }
    }
}
