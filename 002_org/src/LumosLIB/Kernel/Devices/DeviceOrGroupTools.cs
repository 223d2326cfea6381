/*
 * Parses a device or group selector into an array of uint: a single number, a dash range or a
 * comma list. "*" or "+" gives an empty array, and empty or unrecognised text gives null.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace LumosLIB.Kernel.Devices
{
    public static class DeviceOrGroupTools
    {
        private static readonly Regex numberRegex = new Regex("^[0-9]+$");
        /// <summary>
        /// The brackets are optional and need not pair, so "[1-5" and "1-5]" also match.
        /// </summary>
        private static readonly Regex rangeRegex = new Regex("^\\[?[0-9]+\\-[0-9]+\\]?$");
        /// <summary>
        /// The braces are likewise optional and need not pair, and a single number such as "{4}"
        /// also matches.
        /// </summary>
        private static readonly Regex enumRegex = new Regex("^\\{?[0-9]+(,[0-9]+)*\\}?$");

        /// <summary>
        /// Returns device or group numbers from a String
        /// valid formates are: 1, [1-5], {1,2,3}
        /// </summary>
        public static uint[] GetDeviceOrGroupNumbers(string p)
        {
            if(string.IsNullOrEmpty(p))
                return null;
            else if("*".Equals(p) || "+".Equals(p))
                return new uint[0];
            else if(numberRegex.IsMatch(p))
                return new uint[1] { Convert.ToUInt32(p) };
            else if(rangeRegex.IsMatch(p))
            {
                var rangeStr = p.Replace("[", "").Replace("]", "");
                var split = rangeStr.Split('-');
                // Digits beyond the int range make Convert throw OverflowException. The
                // single-number branch likewise throws for values above uint.MaxValue.
                var start = Convert.ToInt32(split[0]);
                var end = Convert.ToInt32(split[1]);

                if(start == end)
                    return new uint[1] { (uint)start};
                else if(start < end)
                    return Enumerable.Range(start, (end - start) + 1).Select(c => (uint)c).ToArray();
                else
                    return Enumerable.Range(end, (start - end) +1 ).Select(c => (uint)c).Reverse().ToArray();
            }
            else if(enumRegex.IsMatch(p))
            {
                var rangeStr = p.Replace("{", "").Replace("}", "");
                var split = rangeStr.Split(',');
                // Order and duplicates are kept, so "{3,1,3}" gives 3, 1, 3.
                return split.Select(c => Convert.ToUInt32(c)).ToArray();
            }

            return null;
        }
    }
}
