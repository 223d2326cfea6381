using System;
using System.Collections.Generic;
using System.Linq;
using DMXLIB;

namespace org.symefen.lumos.Kernel.Devices
{
    /// <summary>
    /// One or more DMX channels in the text form "universe.channel" (universe and channel counted
    /// from 1): "2.1" is channel 513. Lists are separated by ',' and a range is given with '-', its
    /// end either as "universe.channel" or as a channel of the start's universe: "1.1-1.8,2.1",
    /// "1.1-8". Only the canonical text is kept, so equal addresses compare equal.
    /// </summary>
    [Serializable]
    public struct DMXAddress
    {
        private readonly string _value;

        private DMXAddress(string value)
        {
            _value = value;
        }

        /// <summary>
        /// The canonical text; empty for default(DMXAddress).
        /// </summary>
        public string Value => _value ?? string.Empty;

        /// <summary>
        /// The absolute channels (counted from 1 across universes) in the order of the text.
        /// </summary>
        public IEnumerable<int> Adresses
        {
            get
            {
                List<int> list;
                return tryParse(Value, out list, out _) ? list : Enumerable.Empty<int>();
            }
        }

        public override string ToString() => Value;

        public static DMXAddress FromString(string text)
        {
            DMXAddress ret;
            if (!TryFromString(text, out ret))
                throw new ArgumentException("No valid DMX address: " + text, nameof(text));
            return ret;
        }

        public static bool TryFromString(string text, out DMXAddress address)
        {
            List<int> list;
            string canonical;
            address = default(DMXAddress);
            if (!tryParse(text, out list, out canonical)) return false;
            address = new DMXAddress(canonical);
            return true;
        }

        /// <summary>
        /// Like FromString, but the text must name exactly one channel.
        /// </summary>
        public static DMXAddress FromStringSingle(string text)
        {
            DMXAddress ret = FromString(text);
            if (ret.Adresses.Count() != 1)
                throw new ArgumentException("DMX address is not a single channel: " + text, nameof(text));
            return ret;
        }

        public static explicit operator string(DMXAddress address) => address.Value;

        public static explicit operator DMXAddress(string text) => FromString(text);

        private static bool tryParse(string text, out List<int> list, out string canonical)
        {
            list = new List<int>();
            canonical = null;
            if (string.IsNullOrWhiteSpace(text)) return false;

            var parts = new List<string>();
            foreach (string item in text.Split(','))
            {
                string[] range = item.Split('-');
                int universe, first, last;
                if (range.Length > 2 || !tryParseSingle(range[0], 1, out universe, out first)) return false;
                last = first;
                if (range.Length == 2)
                {
                    int u2;
                    if (!tryParseSingle(range[1], universe, out u2, out last) || last < first) return false;
                }
                for (int a = first; a <= last; a++) list.Add(a);
                parts.Add(toText(first) + (last != first ? "-" + toText(last) : string.Empty));
            }

            canonical = string.Join(",", parts);
            return true;
        }

        /// <summary>
        /// "u.c", or a bare channel "c" in defaultUniverse; gives the absolute channel.
        /// </summary>
        private static bool tryParseSingle(string text, int defaultUniverse, out int universe, out int address)
        {
            address = 0;
            universe = defaultUniverse;
            string[] uc = text.Trim().Split('.');
            int channel;
            if (uc.Length > 2 || (uc.Length == 2 && !int.TryParse(uc[0], out universe))
                || !int.TryParse(uc[uc.Length - 1], out channel))
                return false;
            if (universe < 1 || channel < 1 || channel > LumosDMXConstants.UNIVERSE_SIZE) return false;
            address = (universe - 1) * LumosDMXConstants.UNIVERSE_SIZE + channel;
            return true;
        }

        private static string toText(int address)
        {
            return ((address - 1) / LumosDMXConstants.UNIVERSE_SIZE + 1) + "." + ((address - 1) % LumosDMXConstants.UNIVERSE_SIZE + 1);
        }
    }
}
