/*
 * Range channel fed by a DMX input. Raw values from 0 to 0xFF are rescaled by the
 * RangeInputChannel base, and the name shows universe and offset counted from one.
 */
using System;

namespace org.symefen.lumos.Kernel.Input
{
    public sealed class DMXInInputChannel : RangeInputChannel
    {
        private readonly Int32 dmxOffset;
        private readonly Int32 dmxUniverse;

        public DMXInInputChannel(String id, IInputLayer parentLayer, InputChannelMetadata parentChannel, int offset, int universe) : base(id, parentLayer, parentChannel, 0, 0xFF)
        {
            this.dmxOffset = offset;
            this.dmxUniverse = universe;
            // The zero-based fields are shown one-based: universe 0 with offset 9 gives "DMX-IN
            // 1-10".
            this.Name = string.Format("DMX-IN {0}-{1}", this.dmxUniverse+1, this.dmxOffset+1);
        }

        /// <summary>
        /// Fungiert als Feedback um den DMX-Wert einzuspeisen
        /// </summary>
        /// <param name="value">Der empfangenen Wert des DMX-Kanal</param>
        public void setDMXChannel(byte value)
        {
            // The byte widens to double; SetValue rescales it from 0..255 and ignores a value
            // equal to the stored one.
            this.SetValue(value);
        }
    }
}
