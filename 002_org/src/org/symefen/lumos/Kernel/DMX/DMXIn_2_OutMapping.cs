/*
 * Maps a DMX input address range to an output range and answers, for each input address, which
 * output addresses it drives. Only the two address texts and the mapping mode are serialized; the
 * parsed addresses and the flattened lookup table are rebuilt lazily on first use, so a
 * deserialized or freshly parsed value needs no setup call. TryFromString and FromString build
 * instances from "in => out" text, and the lookup methods read the cached table that
 * MappingFlattend produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Devices;

namespace org.symefen.lumos.Kernel.DMX
{
    [Serializable]
    public struct DMXIn_2_OutMapping
    {
        private readonly string in_string;
        private readonly string out_string;
        /// <summary>
        /// Lazy cache of MappingFlattend, filled by ContainsAnyIn or GetOutAddressesForInt; it is
        /// null after construction and after deserialization.
        /// </summary>
        [NonSerialized] private Dictionary<int, HashSet<int>> _mappingFlattend;

        public DMXIn_2_OutMapping(DMXAddress ain, DMXAddress aout)
        {
            in_string = ain.ToString();
            out_string = aout.ToString();
            _mappingFlattend = null;
            inBuffer = null;
            outBuffer = null;
            // New mappings, including parsed ones, start in LTP mode.
            _mappingMode = EInMappingMode.LTP;
        }

        [NonSerialized] private DMXAddress? inBuffer;
        private EInMappingMode _mappingMode;

        public EInMappingMode MappingMode
        {
            get
            {
                return _mappingMode;
            }
            set
            {
                _mappingMode = value;
            }
        }

        public DMXAddress In
        {
            // Parses in_string on first read and keeps the result in inBuffer; the assignment
            // writes into this struct value, so later reads on the same value skip parsing.
            get { return inBuffer ?? (inBuffer = DMXAddress.FromString(in_string)).Value; }
        }

        [NonSerialized]
        private DMXAddress? outBuffer;

        public DMXAddress Out
        {
            get { return outBuffer ?? (outBuffer = DMXAddress.FromString(out_string)).Value; }
        }

        public Dictionary<int, HashSet<int>> MappingFlattend
        {
            get
            {
                // Built fresh on every read. A single input fans out to all outputs: in [5] and
                // out [10, 11, 12] give {5: {10, 11, 12}}. Otherwise addresses pair by position
                // and extras on the longer side are dropped: in [1, 2, 3] and out [10, 11] give
                // {1: {10}, 2: {11}}. An empty input yields an empty table.
                List<int> inAddresses = In.Adresses.ToList();
                List<int> outAddresses = Out.Adresses.ToList();

                Dictionary<int, HashSet<int>> res = new Dictionary<int, HashSet<int>>(inAddresses.Count);

                if (inAddresses.Count == 1)
                {
                    res[inAddresses[0]] = outAddresses.ToHashSet();
                    return res;
                }
                int stopAfter = Math.Min(inAddresses.Count, outAddresses.Count);
                for (int i = 0; i < stopAfter; i++)
                    res[inAddresses[i]] = new HashSet<int> { outAddresses[i] };

                return res;
            }
        }

        public bool ContainsAnyIn(int[] addresses)
        {
            // An empty array returns false without building the table.
            if (addresses.Empty())
                return false;

            // Init, once for all addresses (instead of calling this.In.Addresses or new adresses for each property access)
            if (_mappingFlattend == null) _mappingFlattend = MappingFlattend;

            return addresses.Any(_mappingFlattend.ContainsKey);
        }

        public HashSet<int> GetOutAddressesForInt(int inAddress)
        {
            // Init, once for all addresses (instead of calling this.In.Addresses or new adresses for each property access)
            if (_mappingFlattend == null) _mappingFlattend = MappingFlattend;

            HashSet<int> o;
            // A found set is the instance held in the cached table, so changes to it change the
            // mapping; an unknown input gets a new empty set each call.
            if (!_mappingFlattend.TryGetValue(inAddress, out o))
                o = new HashSet<int>();
            return o;
        }

        /// <summary>
        /// Parses a Mapping from text in format: "2.3.5 => 3.5.7".
        /// </summary>
        /// <param name="input">The text to parse</param>
        /// <returns>The parsed Mapping</returns>
        /// <exception cref="ArgumentException">Text is empty / null or has other invalid format.</exception>
        public static DMXIn_2_OutMapping FromString(string input)
        {
            DMXIn_2_OutMapping mapping;
            if (!TryFromString(input, out mapping))
                throw new ArgumentException("Text is no valid DMX In => Out String", "text");
            return mapping;
        }

        public static bool TryFromString(string input, out DMXIn_2_OutMapping mapping)
        {
            mapping = default(DMXIn_2_OutMapping);
            // Text without "=>" fails here; text with more than one "=>" splits into three or more
            // parts and fails at the length check.
            if (string.IsNullOrEmpty(input) || !input.Contains("=>")) return false;

            string[] parts = input.Split(new[] { "=>" }, StringSplitOptions.None);
            if (parts.Length != 2) return false;

            DMXAddress ain, aout;
            if (!DMXAddress.TryFromString(parts[0], out ain)
                || !DMXAddress.TryFromString(parts[1], out aout))
                return false;

            mapping = new DMXIn_2_OutMapping(ain, aout);
            return true;
        }

    }
}
