/*
 * Turns a Kelvin colour temperature into an approximate RGB Color. It clamps the input to
 * Kelvin.Min..Kelvin.Max and computes each channel with its own power or log curve, split at 6600
 * K.
 */
using org.symefen.lumos.Kernel.PropertyType;
using System;
using System.Drawing;

namespace LumosLIB.Tools {
    public class ColorTempCalculator {
        public static Color GetColorTemprature(Kelvin kelvin) {
            // A null Kelvin gives Transparent, and an empty one gives White, before any clamping.
            if (kelvin.IsNull)
                return Color.Transparent;
            if (kelvin.IsEmpty)
                return Color.White;

            if(kelvin < Kelvin.Min)
                kelvin = Kelvin.Min;
            if(kelvin > Kelvin.Max)
                kelvin = Kelvin.Max;

            double red = 0;
            double green = 0;
            double blue = 0;

            // Works in hundreds of kelvin. At 6500 K, tmpCalc is 65: red is 255, green is
            // 99.47*ln(65)-161.12 ≈ 254, and blue is 138.52*ln(55)-305.04 ≈ 250.
            double tmpCalc = (double)kelvin / 100;
            if (kelvin <= 6600) {
                red = 255;
            }
            else {
                red = tmpCalc - 60;
                red = 329.698727446 * Math.Pow(red, -0.1332047592);
            }

            if (kelvin <= 6600) {
                green = tmpCalc;
                green = 99.4708025861 * Math.Log(green, Math.E) - 161.1195681661;
            }
            else {
                green = tmpCalc - 60;
                green = 288.1221695283 * Math.Pow(green, -0.0755148492);
            }

            // At exactly 6600 K, red and blue are both 255, and green takes the log branch.
            if (kelvin >= 6600) {
                blue = 255;
            }
            else {
                blue = tmpCalc - 10;
                blue = 138.5177312231 * Math.Log(blue, Math.E) - 305.0447927307;
            }
            // The casts truncate toward zero, then Limit keeps each channel in 0..255 before the
            // Color is built.
            return Color.FromArgb(LumosTools.Limit((int)red, 0, 255), LumosTools.Limit((int)green, 0, 255), LumosTools.Limit((int)blue, 0, 255));
        }
    }
}
