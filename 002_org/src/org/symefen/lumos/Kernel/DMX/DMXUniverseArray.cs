using System;
using DMXLIB;
using org.symefen.lumos.Kernel.Mixer;

namespace org.symefen.lumos.Kernel.DMX
{
    /// <summary>
    /// The DMX values of all universes, indexed by the absolute channel counted from 1 (index 0 is
    /// unused). The last value written wins, whichever source wrote it. Safe for several threads.
    /// </summary>
    public class DMXUniverseArray
    {
        private byte[] _values = new byte[1];

        /// <summary>
        /// Grows the array (by whole universes) so that lastAddress can be written.
        /// </summary>
        public void EnsureCapacity(int lastAddress)
        {
            lock (this)
            {
                if (lastAddress < _values.Length) return;
                int universes = (lastAddress + LumosDMXConstants.UNIVERSE_SIZE - 1) / LumosDMXConstants.UNIVERSE_SIZE;
                Array.Resize(ref _values, universes * LumosDMXConstants.UNIVERSE_SIZE + 1);
            }
        }

        /// <summary>
        /// With ensureCapacity the array grows to the address first; without it, the caller has
        /// made room (EnsureCapacity) before.
        /// </summary>
        public void setDMXValue(int address, byte value, IValueSource source, bool ensureCapacity)
        {
            if (address < 1) throw new ArgumentOutOfRangeException(nameof(address));
            lock (this)
            {
                if (ensureCapacity) EnsureCapacity(address);
                _values[address] = value;
            }
        }

        /// <summary>
        /// A copy, index = channel.
        /// </summary>
        public byte[] ToArray()
        {
            lock (this)
            {
                return (byte[]) _values.Clone();
            }
        }
    }
}
