/*
 * Checks how DMXIn_2_OutMapping parses "in => out" texts and how DMXAddress converts addresses.
 * Addresses read as universe.channel and become one flat number: universe 2, channel 1 is 513, and
 * 2.5 is 517.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.DMX;
using Xunit;

namespace Kernel.Tests.DMX
{
    public class DMXIn2OutMappingTests
    {
        [Fact]
        public void MappingIsParsedAndApplied()
        {
            // Ranges pair in and out channels by position.
            var m = DMXIn_2_OutMapping.FromString("1.1-1.3 => 2.1-3");
            Assert.Equal("1.1-1.3", m.In.ToString());
            // In channel 1 pairs with the first out channel, 2.1 (flat 513). In channel 3 pairs
            // with 2.3 (flat 515). In channel 4 lies outside 1.1-1.3 and maps to nothing.
            Assert.Equal(new[] { 513 }, m.GetOutAddressesForInt(1));
            Assert.Equal(new[] { 515 }, m.GetOutAddressesForInt(3));
            Assert.Empty(m.GetOutAddressesForInt(4));
            // The result is true when any listed channel is an in channel: 2 is one, 7 is not.
            Assert.True(m.ContainsAnyIn(new[] { 7, 2 }));
            Assert.False(m.ContainsAnyIn(new[] { 4 }));

            // One in channel fans out to every out channel.
            m = DMXIn_2_OutMapping.FromString("2.5=>1.10,1.12");
            Assert.Equal(new HashSet<int> { 10, 12 }, m.GetOutAddressesForInt(517));
        }

        [Theory]
        [InlineData("")]
        [InlineData("1.1")]
        [InlineData("1.1 => 1.2 => 1.3")]
        [InlineData("1.1 =>")]
        [InlineData("0.1 => 1.1")]
        [InlineData("1.513 => 1.1")]
        [InlineData("1.5-1.3 => 1.1")]
        [InlineData("1.x => 1.1")]
        public void ErrorsInTheTextAreRejected(string text)
        {
            DMXIn_2_OutMapping m;
            // Every text must fail both ways: TryFromString returns false and FromString throws
            // ArgumentException.
            Assert.False(DMXIn_2_OutMapping.TryFromString(text, out m));
            Assert.Throws<ArgumentException>(() => DMXIn_2_OutMapping.FromString(text));
        }

        [Fact]
        public void PortAddressesAreSingleChannels()
        {
            Assert.Equal(new[] { 513 }, DMXAddress.FromStringSingle("2.1").Adresses);
            // The explicit string conversion accepts a leading space.
            Assert.Equal(DMXAddress.FromString("2.1"), (DMXAddress) " 2.1");
            Assert.Equal("2.1", (string) DMXAddress.FromString("2.1"));
            Assert.Throws<ArgumentException>(() => DMXAddress.FromStringSingle("1.1-1.2"));
            Assert.Empty(default(DMXAddress).Adresses);
        }
    }
}
