/*
 * Checks fanned values for numbers, positions, colours and scales. Fans are built from an operator
 * and slot values, which may be parameter texts in braces. The test covers validity, range tests
 * and formatting. It also covers merging: base values and sub-values are set into an existing
 * ILumosValue.
 */
using System.Globalization;
using LumosLIB.Kernel.Scene.Fanning;
using org.symefen.lumos.Kernel.PropertyType;
using Xunit;

namespace Kernel.Tests.Fanning
{
    public class FannedValueTests
    {
        [Fact]
        public void FansAreCreatedTestedFormattedAndMerged()
        {
            // created from operator and slot values; a slot may hold a parameter text
            var num = NumericFannedValue.FromOperatorAndValues(">", new object[] { "10", "{speed 2:*2}", 30d });
            Assert.True(num.isValid);
            Assert.True(num.HasParameter);
            Assert.Equal("10 > {speed 2:*2} > 30", num.ToString());
            // 10 and 30 lie outside 100..200, yet the result is true because the fan holds a
            // parameter.
            Assert.True(num.isInRange(100d, 200d)); // a parameter's value is unknown here
            var plain = NumericFannedValue.FromOperatorAndValues("<>", new object[] { 1500, 61000 });
            // 61000 is above the upper bound of 60000.
            Assert.False(plain.isInRange(0d, 60000d));
            // With the FadeTime format, 1500 ms prints as 1s500ms and 61000 ms as 1m1s.
            Assert.Equal("1s500ms <> 1m1s", plain.ToString("FadeTime"));
            // Under the de-DE culture the decimal separator is a comma.
            Assert.Equal("1,5 <> 61000", NumericFannedValue.FromOperatorAndValues("<>", new object[] { 1.5, 61000 }).ToString(null, new CultureInfo("de-DE")));
            // An empty operator gives an invalid fan.
            Assert.False(NumericFannedValue.FromOperatorAndValues("", new object[] { 1, 2 }).isValid);

            var pos = PositionFannedValue.FromOperatorAndValues("<", new object[] { "0;10", "{pan}" });
            Assert.True(pos.isValid);
            Assert.Equal("0;10 < {pan}", pos.ToString());

            var color = ColorFannedValue.FromOperatorAndValues("<>", new object[] { "hsv:0;1;1", "{color}" });
            Assert.True(color.isValid);
            Assert.Equal("hsv:0;1;1 <> {color}", color.ToString());
            Assert.True(color.isInRange(null, null));
            var colors = ColorFannedValue.FromOperatorAndValues(">", new object[] { "hsv:0;1;1", "hsv:300;1;1" });
            Assert.Null(colors.isInRange(null, null)); // colours have no order
            // Rotating by 120 turns hue 0 into 120, and hue 300 into 420, which wraps to 60.
            Assert.Equal("hsv:120;1;1 > hsv:60;1;1", colors.rotate(120).ToString());

            var scale = ScaleFannedValue.FromOperatorAndValues(">", new object[] { "1;1", "2;4" });
            Assert.True(scale.isInRange(new Scale(1, 1), new Scale(2, 4)));
            // The upper bound 2;3 is exceeded by the second component of 2;4.
            Assert.False(scale.isInRange(null, new Scale(2, 3)));

            // merged: the base value brings its operator and slots, the sub-value spreads numbers
            ILumosValue target = PositionFannedValue.FromPosition(new Position(5, 5));
            Assert.True(target.SetBaseValue(PositionFannedValue.FromOperatorAndValues(">", new object[] { "1;2", "3;4", "5;6" })));
            Assert.Equal("1;2 > 3;4 > 5;6", target.ToString());
            // The tilt sub-value is the second component of each slot.
            Assert.Equal("2 > 4 > 6", target.GetSubValue("tilt").ToString());
            Assert.True(target.SetSubValue("pan", NumericFannedValue.FromOperatorAndValues("<", new object[] { 0, 90 })));
            // Setting the pan sub-value replaces only the first components, here with 90, 0 and
            // 90, and the tilt values 2, 4 and 6 stay.
            Assert.Equal("90;2 > 0;4 > 90;6", target.ToString());

            // an opposite operator reverses the base value's slots, its parameters with them
            ILumosValue opposite = PositionFannedValue.FromOperatorAndValues("<", new object[] { "0;0", "0;0" });
            Assert.True(opposite.SetBaseValue(PositionFannedValue.FromOperatorAndValues(">", new object[] { "1;2", "{pan}" })));
            Assert.Equal("{pan} < 1;2", opposite.ToString());

            // a base value that is uniform collapses the fan to one value
            ILumosValue scaleTarget = scale.Clone();
            Assert.True(scaleTarget.SetBaseValue(ScaleFannedValue.FromOperatorAndValues(">", new object[] { "3;3", "3;3" })));
            // Both slots are 3;3, so the target keeps one value and its operator becomes empty.
            Assert.Equal("3;3", scaleTarget.ToString());
            Assert.Equal("", ((IFannedValueContainer)scaleTarget).Operator);
        }
    }
}
