/*
 * Checks the kernel's value types from the outside: fanned values parse operator text and print it
 * back, values compare and cast, and bounds clamp or filter them. It also checks colours stored in
 * matrix and radix values. Each fact builds its values with the public factories and asserts on
 * the printed or read-back result, so no shared state or call order links the tests.
 */
using System;
using System.Drawing;
using System.Globalization;
using LumosLIB.Kernel.Scene.Fanning;
using org.symefen.lumos.Kernel.PropertyType;
using org.symefen.lumos.Kernel.Scene;
using Xunit;

namespace Kernel.Tests.PropertyType
{
    public class ValueTypeTests
    {
        [Fact]
        public void ValuesParseFromTextPrintBackCompareCastAndClamp()
        {
            // text in, the same text out, through the fanned values that read and print the slots
            Assert.Equal("1.5;-2", PositionFannedValue.FromOperatorAndValues("", new object[] { "1.5;-2" }).ToString());
            // The operator sits between the two slots when printed, so two scale slots with ">"
            // come back as "0.5;2 > 1;1".
            Assert.Equal("0.5;2 > 1;1", ScaleFannedValue.FromOperatorAndValues(">", new object[] { "0.5;2", "1;1" }).ToString());
            Assert.Equal("3 < 7.25", RawFannedValue.FromOperatorAndValues("<", new object[] { "3", "7.25" }).ToString());
            Assert.Equal("12", StrobeFannedValue.FromOperatorAndValues("", new object[] { "12" }).ToString());
            // A German culture prints the decimal comma, so 1.5 becomes "1,5".
            Assert.Equal("1,5", LumosDoubleFannedValue.FromOperatorAndValues("", new object[] { 1.5 }).ToString(null, new CultureInfo("de-DE")));
            Assert.Equal("3.5.1", (string)(SceneNumber)"3.5.1");
            Assert.True(SceneNumber.Valid("10.25"));
            Assert.False(SceneNumber.Valid("1.x"));
            Assert.Throws<FormatException>(() => (SceneNumber)"");

            // comparisons and casts
            Assert.True((Raw)3 < (Raw)4);
            Assert.True((Strobe)5 > (Strobe)1);
            Assert.True((LumosDouble)2 == (LumosDouble)2);
            // The test expects a default-constructed LumosDouble not to compare as less than 1.
            Assert.False(new LumosDouble() < (LumosDouble)1);
            Assert.Equal(7d, (double)LumosDoubleFannedValue.FromOperatorAndValues("", new object[] { "7" }));
            // The cast to double is expected to work only for a fanned value with one slot, so a
            // ">" value with two slots throws.
            Assert.Throws<InvalidCastException>(() => (double)LumosDoubleFannedValue.FromOperatorAndValues(">", new object[] { 1, 2 }));
            Assert.Equal(20d, (double)NumericFannedValue.FromDouble(20));

            // range clamping
            Assert.Equal("0 > 100", NumericFannedValue.FromOperatorAndValues(">", new object[] { -5, 120 }).trimToRange(0, 100).ToString());
            var pos = PositionFannedValue.FromOperatorAndValues(">", new object[] { new Position(-5, 120), new Position(50, 50) });
            // Positions clamp per axis, so (-5, 120) becomes (0, 100), while (50, 50) already lies
            // inside the box and stays as it is.
            Assert.Equal("0;100 > 50;50", pos.trimToRange(new Position(0, 0), new Position(100, 100)).ToString());

            // the colour of a matrix cell and of a radix segment
            var m = Matrix.FromColors(new Color[2, 3]);
            m.SetColumnColor(2, Color.Red);
            Assert.Equal(Color.Red.ToArgb(), m.Clone()[1, 2].ToArgb());
            var r = Radix.FromColors(new[] { new Color[1], new Color[4] });
            // The indexer gives the number of colours in segment 1, which is 4 here.
            Assert.Equal(4, r[1]);
            // Segment 0 has a single colour, so index 1 lies past its end, and the test expects
            // null rather than an exception.
            Assert.Null(r.TryGetColor(0, 1));
        }

        [Fact]
        public void NullRangeBoundsAreIgnored()
        {
            var raw = RawFannedValue.FromOperatorAndValues(">", new object[] { 10, 20 });
            // A null bound is skipped: with no lower bound, 10 > 20 fits under an upper bound of
            // 20.
            Assert.True(raw.isInRange(null, 20d));
            // With no upper bound, the first slot, 10, still fails the lower bound 15.
            Assert.False(raw.isInRange(15d, null));
            Assert.True(StrobeFannedValue.FromStrobe((Strobe)3).isInRange(null, null));
            // The upper bound is given here as a string, and the value 3 above "2" is expected to
            // fall out of range.
            Assert.False(LumosDoubleFannedValue.FromLumosDouble((LumosDouble)3).isInRange(null, "2"));
        }

        [Fact]
        public void PositionOutOnBothSidesIsClampedOnBoth()
        {
            // The two axes fail on opposite sides, pan above the maximum and the other axis below
            // the minimum, and each one is clamped to its own limit.
            var p = PositionFannedValue.FromPosition(new Position(120, -5)).trimToRange(new Position(0, 0), new Position(100, 100));
            Assert.Equal(new Position(100, 0), p.Values[0]);
        }
    }
}
