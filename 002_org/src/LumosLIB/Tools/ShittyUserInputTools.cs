/*
 * Cleans up free-typed numeric text: SanitizeDoubleInputString leaves the last comma or dot as the
 * only decimal separator, and RemoveTrailingUnits strips known unit suffixes.
 */
using System.Text;

namespace LumosLIB.Tools
{
    public static class ShittyUserInputTools
    {
        public static string[] KnownUnits = {
            "K",
            "k",
            "°",
            "Hz"
        };


        /// <summary>
        /// Example: "1.234,5" becomes "1.234.5", the last dot is at index 5, and the dots before it
        /// are removed, giving "1234.5".
        /// </summary>
        public static string SanitizeDoubleInputString(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return input;

            StringBuilder sb = new StringBuilder(input);
            sb.Replace(',', '.');
            int idx = sb.ToEnumerable().LastIndexOf('.');
            if (idx > 0)
            {
                sb.Replace(".", "", 0, idx);
            }
            return sb.ToString();
        }

        public static string RemoveTrailingUnits(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return input;

            // Each unit is checked once in list order, so "20°K" loses "K" and then "°". Spaces
            // before a unit are kept.
            foreach (var knownUnit in KnownUnits)
            {
                if (input.EndsWith(knownUnit)) input = input.Substring(0, input.Length - knownUnit.Length);
            }
            return input;
        }
    }
}
