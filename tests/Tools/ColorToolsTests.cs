/*
 * Exercises ColorTools: parsing and formatting, HSV and component access, and colour mixing. It
 * also covers nearest-colour search in the RGB, HSV and LAB models, vendor gel lookups, the CHQI
 * hue model, and graphics-card queries that must answer without any window.
 */
using System;
using System.Drawing;
using System.Linq;
using LumosLIB.Kernel.Color;
using LumosLIB.Tools;
using LumosLIB.XNA;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.PropertyType;
using Xunit;

namespace Kernel.Tests.Tools
{
    public class ColorToolsTests
    {
        [Fact]
        public void ColoursAreParsedFormattedAndConverted()
        {
            Assert.True(ColorTools.TryString2Color("255;128;0", out Color c));
            Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), c.ToArgb());
            // The third argument reverses the channel order, so "0;128;255" reads as the same
            // orange.
            Assert.True(ColorTools.TryString2Color("0;128;255", out c, true));
            Assert.Equal(Color.FromArgb(255, 128, 0).ToArgb(), c.ToArgb());
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), ColorTools.String2Color("#00ff00").ToArgb());
            Assert.Equal(Color.Red.ToArgb(), ColorTools.String2Color("Red").ToArgb());
            Assert.Throws<WrongValueException>(() => ColorTools.String2Color("no colour"));
            // The output is lowercase hex with no alpha.
            Assert.Equal("#f4e63c", ColorTools.Color2String(Color.FromArgb(244, 230, 60)));

            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), ColorTools.FromHSV(120, 1, 1, 360).Value.ToArgb());
            // A saturation of 2 lies outside 0 to 1, so no colour is made.
            Assert.Null(ColorTools.FromHSV(120, 2, 1, 360));
            Assert.Equal(10, ColorTools.TrimHue(370));
            // Component values use a 0 to 255 scale: cyan's hue of 180 degrees gives 180 / 360 ×
            // 255 = 127.5.
            Assert.Equal(127.5, Color.FromArgb(0, 255, 255).getColorComponent("hue"));
            Assert.Equal(Color.FromArgb(0, 255, 255).ToArgb(), ColorTools.setColorComponent(Color.Red, "hue", 127.5).ToArgb());

            LumosColor lc = ColorTools.TryConvertToLumosColor("hsv:240;1;1");
            Assert.True(lc.IsHSVColorSet);
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), ColorTools.ConvertToColor(lc).ToArgb());
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ColorTools.ConvertToColor(EnumColor.FromColor(Color.FromArgb(255, 0, 0))).ToArgb());
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ColorTools.ConvertToColor(new Microsoft.Xna.Framework.Vector3(1, 0, 0)).ToArgb());
            Assert.Equal(Color.FromArgb(10, 20, 30, 40), Color.FromArgb(10, 20, 30, 40).FromWindowsColor().ToWindowsColor());

            // Additive mixing clamps each channel: 200 + 100 becomes 255, so red plus green gives
            // yellow.
            Assert.Equal(Color.FromArgb(255, 255, 0).ToArgb(), ColorTools.AddAdditiv(Color.FromArgb(200, 0, 0), Color.FromArgb(100, 255, 0)).ToArgb());
            // Subtractive mixing of red and cyan leaves no channel lit.
            Assert.Equal(Color.Black.ToArgb(), ColorTools.AddSubtractiv(Color.FromArgb(255, 0, 0), Color.FromArgb(0, 255, 255)).ToArgb());
            // Half of 255 is 127.5, which comes out as 127.
            Assert.Equal(Color.FromArgb(127, 0, 127).ToArgb(), Color.FromArgb(255, 0, 0).Blend(Color.FromArgb(0, 0, 255), 0.5).ToArgb());
        }

        [Fact]
        public void NearestColourIsFoundInEachModel()
        {
            var palette = new[] { EnumColor.FromColor(Color.FromArgb(255, 0, 0)), EnumColor.FromColor(Color.FromArgb(0, 0, 255)), EnumColor.FromColor(Color.FromArgb(255, 255, 255)) };
            // An exact match returns a distance of 0 and hands back the very palette instance.
            Assert.Equal(0, ColorTools.matchingColor(Color.FromArgb(0, 0, 255), palette, out EnumColor hit, EColorModel.RGB));
            Assert.Same(palette[1], hit);
            foreach (EColorModel model in new[] { EColorModel.RGB, EColorModel.HSV, EColorModel.LAB })
            {
                Assert.True(ColorTools.matchingColor(Color.FromArgb(230, 40, 30), palette, out hit, model) > 0);
                Assert.Same(palette[0], hit);
            }
            // An empty palette gives double.MaxValue as its distance.
            Assert.Equal(double.MaxValue, ColorTools.matchingColor(Color.Red, new EnumColor[0], out hit, EColorModel.LAB));
            // hue is a circle: 355 lies next to red (0), not to magenta (300)
            var redOrMagenta = new[] { EnumColor.FromColor(Color.FromArgb(255, 0, 0)), EnumColor.FromColor(Color.FromArgb(255, 0, 255)) };
            // The hue of 255,0,21 is 360 − 21 / 255 × 60 ≈ 355.1. Measured across 0, that is about
            // 4.9 from red but about 55 from magenta.
            Assert.True(ColorTools.matchingColor(Color.FromArgb(255, 0, 21), redOrMagenta, out hit, EColorModel.HSV) < 6);
            Assert.Same(redOrMagenta[0], hit);
        }

        [Fact]
        public void VendorColoursAreLookedUp()
        {
            Assert.Equal(new[] { "Standard", "Lee", "Chromagel", "Supergel" }, VendorColorlistTools.VendorFiles);
            // Colour IDs are matched regardless of case, but list names are not: "lee" gives null
            // below.
            EnumColor red = VendorColorlistTools.LookupColor("l106");
            Assert.Equal("Primary Red", red.Caption);
            Assert.Equal(Color.FromArgb(0xe8, 0, 0x1a).ToArgb(), red.ColorColor.ToArgb());
            Assert.Equal(6, VendorColorlistTools.LookupColors("Lee").Count());
            Assert.Contains(VendorColorlistTools.LookupColors("Standard"), c => c.Caption == "White");
            Assert.Null(VendorColorlistTools.LookupColor("nothing"));
            Assert.Null(VendorColorlistTools.LookupColors("lee"));
        }

        [Fact]
        public void ChqiColoursFollowTheHueCircle()
        {
            var green = new CHQIColor();
            green.fromRGB(0, 1, 0);
            Assert.Equal(120, green.Hue, 6);
            Assert.Equal(1, green.Quality, 6);
            var red = new CHQIColor();
            red.fromRGB(1, 0, 0);
            // Red's hue may come out as 0 or as 360, so the test checks the smaller distance to 0.
            Assert.Equal(0, Math.Min(red.Hue, 360 - red.Hue), 6);
            Assert.Equal(0xff0000u, red.getARGB() & 0xffffffu);
            Assert.Equal(green.getARGB() >> 24, red.getARGB() >> 24); // exact red is not clipped
            // a neutral colour overexposed past every channel is white
            Assert.Equal(0xffffffu, CHQIColor.getARGB(0, 0, 6, CHQIColor.Conversion.OverexposeToWhite) & 0xffffffu);
            var mix = red + green;
            // Adding red and green gives the hue halfway between them, 60.
            Assert.Equal(60, mix.Hue, 6);
            Assert.NotNull(new CHQIColorSpace(CHQIColor.Components._RGB) { Color = mix }.Color);
        }

        [Fact]
        public void GraphicsCardQueriesAnswerWithoutWindows()
        {
            // Without any window, fixed fallback strings are returned.
            Assert.Equal("Unknown graphics card", XNATools.CheckGraphicsCard());
            Assert.Equal("Device: Default adapter, Profile: Reach", XNATools.CheckGraphicsCardXNA());
        }
    }
}
