/*
 * Checks LumosTools text formatting and lenient parsing of user input. It also covers splitting,
 * ranges, shuffling, primes, the rule of three, reading a stream to its end, and copy-based list
 * stretching, which must refuse an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.PropertyType;
using Xunit;

namespace Kernel.Tests.Tools
{
    public class LumosToolsTests
    {
        [Fact]
        public void NumbersAndSizesAreWrittenAsText()
        {
            // 1536 / 1024 = 1.5, written with two decimals and the culture's decimal separator.
            Assert.Equal("1.50 kB", 1536d.FormatBytes());
            Assert.Equal("2.50 million", 2500000d.FormatDecimal());
            Assert.Equal("12.5%", 12.5d.FormatPercentage());
            // Teens take "th", so 11 gives 11th, not 11st.
            Assert.Equal(new[] { "1st", "2nd", "3rd", "11th", "22nd" }, new[] { 1, 2, 3, 11, 22 }.Select(n => n.FormatOrdinal()));
            Assert.Equal("1,50 kB", 1536d.FormatBytes(new CultureInfo("de-DE")));
        }

        [Fact]
        public void TolerantParsingReadsUserInput()
        {
            // A dot as group separator and a comma as decimal point give 1234.5.
            Assert.True(LumosTools.TryConvertToDouble("1.234,5", out double d));
            Assert.Equal(1234.5, d);
            Assert.True(LumosTools.TryConvertToDouble(ShittyUserInputTools.RemoveTrailingUnits("50Hz"), out d));
            Assert.Equal(50, d);
            Assert.True(LumosTools.TryConvertToDouble((LumosDouble)2.5, out d));
            Assert.Equal(2.5, d);
            // The German "ja" counts as true.
            Assert.True("ja".TryString2Bool(out bool b) && b);
            Assert.True("off".TryString2Bool(out b) && !b);
            Assert.True(LumosTools.TryConvertToBool(new LumosBoolean(true), out b) && b);
            Assert.Equal(42, "42".TryConvertToInt32());
            // A number with a fraction is not an Int32, so the result is null.
            Assert.Null("1.5".TryConvertToInt32());
            Assert.Equal("äöü", LumosTools.Byte2String(LumosTools.String2Byte("äöü")));
        }

        [Fact]
        public void SplitKeepsEveryTextElement()
        {
            // The last piece keeps the remainder, even when it is shorter than 3.
            Assert.Equal(new[] { "abc", "def", "gh" }, "abcdefgh".Split(3));
            Assert.Equal(new[] { "abc", "def" }, "abcdef".Split(3));
        }

        [Fact]
        public void RangeYieldsCountValues()
        {
            // A start of 5 and a count of 3 give 5, 6, 7; a count of 0 gives nothing.
            Assert.Equal(new uint[] { 5, 6, 7 }, LumosTools.Range(5, 3));
            Assert.Empty(LumosTools.Range(0, 0));
        }

        [Fact]
        public void ShuffleEndsOnLongLists()
        {
            var list = Enumerable.Range(0, 1000).ToList();
            list.Shuffle();
            // All 1000 values remain after the shuffle, each exactly once.
            Assert.Equal(Enumerable.Range(0, 1000), list.OrderBy(c => c));
        }

        [Fact]
        public void SmallPrimesArePrime()
        {
            Assert.Equal(new[] { 2, 3, 5, 7, 11, 13, 17, 19, 23 }, Enumerable.Range(0, 25).Where(LumosTools.IsPrimenumber));
            Assert.Equal(new[] { 2, 3, 5, 7, 11, 13, 17, 19, 23 }, LumosTools.CreatePrimes().Take(9));
            Assert.Equal(104743, LumosTools.CreatePrimes().ElementAt(10000)); // the first past the cached 10000
        }

        [Fact]
        public void RuleOfThreeOnAZeroWidthRangeGivesAnOutputBound()
        {
            // 25 within 0 to 100 maps to 25 / 100 × 255 = 63.75.
            Assert.Equal(63.75, LumosTools.RuleOfThree(25, 100, 0, 255, 0));
            // A range from 5 to 5 has no width, so the result is the lower output bound. With
            // TRIM, a value above the range gives the upper bound.
            Assert.Equal(0, LumosTools.RuleOfThree(5, 5, 5, 255, 0));
            Assert.Equal(255, LumosTools.RuleOfThree(6, 5, 5, 255, 0, LumosTools.ERuleOfThreeBehavior.TRIM));
        }

        /// <summary>
        /// Gives at most two bytes per Read, as a stream may.
        /// </summary>
        private class TrickleStream : System.IO.MemoryStream
        {
            public TrickleStream(byte[] data) : base(data) { }
            /// <summary>
            /// Returns at most two bytes per call, so a reader that stops after one short Read
            /// would lose data.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count) => base.Read(buffer, offset, Math.Min(count, 2));
        }

        [Fact]
        public void StreamToArrayReadsToTheEnd()
        {
            var s = new TrickleStream(new byte[] { 1, 2, 3, 4, 5 }) { Position = 1 };
            // Reading starts at the current position, so the first byte is skipped.
            Assert.Equal(new byte[] { 2, 3, 4, 5 }, LumosTools.ToArray(s));
            s.Position = 0;
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, s.ToArrayAsync().Result);
        }

        [Fact]
        public void StretchingAnEmptyListFailsInsteadOfHanging()
        {
            // The input repeats in order until 5 items are filled.
            Assert.Equal(new[] { 1, 2, 1, 2, 1 }, LumosTools.AlternateByCopy(new[] { 1, 2 }, 5));
            Assert.Throws<ArgumentException>(() => LumosTools.AlternateByCopy(new int[0], 3));
            Assert.Throws<ArgumentException>(() => LumosTools.ExtrapolateByCopy(new int[0], 3));
        }
    }
}
