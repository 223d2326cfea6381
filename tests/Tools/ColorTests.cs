/*
 * Checks how LumosColor switches between RGB and HSV, its text and managed-tree round trips,
 * colour temperatures, HSL conversion and channel-name lookups.
 */
using System.Drawing;
using System.Globalization;
using LumosLIB.Kernel;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.PropertyType;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Resource.Serializer;
using Xunit;

namespace Kernel.Tests.Tools
{
    public class ColorTests
    {
        [Fact]
        public void LumosColorKeepsRgbAndHsvInStep()
        {
            var c = (LumosColor)Color.FromArgb(255, 0, 0);
            Assert.False(c.IsHSVColorSet);
            Assert.Equal(0, c.Hue);
            Assert.Equal(0, c.Cyan);
            // The CMY components are the complement of RGB, so red 255,0,0 gives cyan 0 and
            // magenta 255.
            Assert.Equal(255, c.Magenta);

            c.Hue = 480; // wraps to 120: green
            Assert.True(c.IsHSVColorSet);
            Assert.Equal(120, c.Hue);
            // Only the hue changed, so red's full saturation and value stay, and a hue of 120
            // gives pure green.
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), c.ColorValue.ToArgb());

            var back = LumosColor.FromString(c.ToString(null, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            Assert.Equal(c, back);
            // A plain hex string is not the LumosColor text format, so FromString gives null.
            Assert.Null(LumosColor.FromString("#ff0000", null));

            var item = new ManagedTreeItem("c");
            c.SetSubValue(LumosColor.COLORWHEEL_SUB_NAME + "1", EnumColor.FromColor(Color.Red, "L106", "Primary Red"));
            ((IResourceSerializerSupport)c).WriteToManagedTree(item);
            var read = new LumosColor();
            ((IResourceSerializerSupport)read).ReadFromManagedTree(item);
            Assert.Equal(c, read);
            // The sub-value name is the COLORWHEEL_SUB_NAME prefix plus an index, read back here
            // as Colorwheel1. The wheel entry keeps its vendor ID through the tree.
            Assert.Equal("L106", ((EnumColor)read.GetSubValue("Colorwheel1")).ID);
        }

        [Fact]
        public void ColourTemperaturesGiveTheirRgb()
        {
            Assert.Equal(Color.FromArgb(255, 254, 250).ToArgb(), ColorTempCalculator.GetColorTemprature(new Kelvin(6500)).ToArgb());
            // Temperatures above Kelvin.Max are clamped to it.
            Assert.Equal(ColorTempCalculator.GetColorTemprature(Kelvin.Max), ColorTempCalculator.GetColorTemprature(new Kelvin(90000)));
            Assert.Equal(Color.White, ColorTempCalculator.GetColorTemprature(Kelvin.Empty));
            // Kelvin.Empty and default(Kelvin) are told apart: the first gives white, the second
            // transparent.
            Assert.Equal(Color.Transparent, ColorTempCalculator.GetColorTemprature(default(Kelvin)));

            Assert.True(Kelvin.TryConvertToKelvin("3200 K", out Kelvin k));
            // "3200 K" parses, unit included, to the same value as the warm-white constant.
            Assert.Equal(ColorConstants.GetColortemp(ColorConstants.RGB_WARM_WHITE_NAME), k);
            Assert.True(k < Kelvin.Max && k > 3000);
            Assert.False(Kelvin.TryConvertToKelvin("warm", out k));
        }

        [Fact]
        public void HslAndChannelNamesConvert()
        {
            HSL hsl = HSLConverter.Convert(Color.FromArgb(255, 0, 255));
            Assert.Equal(300m, hsl.H);
            Assert.Equal(Color.FromArgb(255, 0, 255).ToArgb(), HSLConverter.Convert(hsl).ToArgb());
            // Mid grey has no hue or saturation and still comes back exactly.
            Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), HSLConverter.Convert(HSLConverter.Convert(Color.FromArgb(128, 128, 128))).ToArgb());

            Assert.Equal(ColorConstants.KnownColorChannels.WARM_WHITE, ColorConstants.KnownColorChannels.ChannelStringToString("ww"));
            Assert.Equal(ColorConstants.KnownColorChannels.RED, ColorConstants.KnownColorChannels.ChannelCharToString('R'));
        }
    }
}
