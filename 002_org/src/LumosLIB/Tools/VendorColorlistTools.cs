/*
 * Loads the vendor color lists stored as CSV resources once, in the static constructor, into one
 * dictionary per vendor keyed by lowercase color ID, and answers lookups from those dictionaries.
 * Parsing drops lines without three fields, lines whose color can't be read, and opaque white
 * entries whose name lacks "White". If an exception occurs while loading, it is logged and loading
 * stops, keeping the lists added so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Kernel.Log;
using LumosLIB.Properties;
using org.symefen.lumos.Kernel.PropertyType;

namespace LumosLIB.Tools
{
    /// <summary>
    /// Threadsafe read only access to vendor color lists in Properties.Resources. Thread save, because read only.
    /// </summary>
    public static class VendorColorlistTools
    {
        private static readonly ILumosLog log = LumosLogger.getInstance(typeof (VendorColorlistTools));
        
        /// <summary>
        /// Maps a vendor name to its colors. Inner keys are lowercased, so ID lookups ignore case,
        /// but vendor names must match exactly.
        /// </summary>
        private static readonly Dictionary<string,Dictionary<string,EnumColor>> _colorDict;

        static VendorColorlistTools()
        {
            try
            {
                var vendorLists = VendorFilePairs;
                _colorDict = new Dictionary<string, Dictionary<string, EnumColor>>();

                foreach (var vendorList in vendorLists)
                {
                    var colorDict = new Dictionary<string, EnumColor>();
                    _colorDict[vendorList.Left] = colorDict;
                    var content = vendorList.Right;
                    foreach (var enumColor in ParseColorsFromCSV(content))
                    {
                        var idLower = enumColor.ID.ToLowerInvariant();
                        // When an ID repeats, the first entry read is kept and later ones are only
                        // logged.
                        if (colorDict.ContainsKey(idLower))
                            log.Error("Duplicate Key: {0} in vendor list {1}",idLower,vendorList.Left);
                        else 
                            colorDict.Add(idLower, enumColor);
                    }
                    log.Info("{0} colors loaded from vendor list {1}.",colorDict.Count,vendorList.Left);
                }
                
                log.Info("{0} colors loaded from {1} vendor lists.",_colorDict.Values.Sum(c => c.Count),_colorDict.Count);
            }
            catch (Exception exception)
            {
                log.Error("Unable to Load Vendor Color Lists: {0}", exception, exception.Message);
            }
        }

        /// <summary>
        /// Lazy iterator: every enumeration yields the four name/resource pairs again.
        /// </summary>
        private static IEnumerable<Pair<string, byte[]>> VendorFilePairs
        {
            get
            {
                yield return Pair.Create("Standard",Resources.COLOR_Standard);
                yield return Pair.Create("Lee", Resources.COLOR_Lee);
                yield return Pair.Create("Chromagel", Resources.COLOR_Chromagel);
                yield return Pair.Create("Supergel", Resources.COLOR_Supergel);
            }
        }

        public static IEnumerable<string> VendorFiles
        {
            // Names come from the resource pairs, not from what was loaded, so a vendor whose list
            // failed still appears.
            get { return VendorFilePairs.Select(c=>c.Left); }
        }

        public static EnumColor LookupColor(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            // Lowercased as at load time. The first vendor dictionary that holds the ID wins, and
            // null means no list does.
            var uid = id.ToLowerInvariant();
            foreach (var listDict in _colorDict.Values)
            {
                EnumColor color;
                if (listDict.TryGetValue(uid, out color))
                    return color;
            }
            return null;
        }

        public static IEnumerable<EnumColor> LookupColors(string vendorList)
        {
            Dictionary<string,EnumColor> colorDict;
            if (_colorDict.TryGetValue(vendorList, out colorDict))
                return colorDict.Values;
            // An unknown vendor name gives null, not an empty sequence.
            return null;
        }

        private static IEnumerable<EnumColor> ParseColorsFromCSV(byte[] csvFile)
        {
            if (csvFile.Empty()) yield break;

            var splitChars = new[] {';'};
            // Only lines with exactly three non-empty ';'-separated fields are used: ID, color
            // text and name.
            foreach (string[] line in csvFile.ToMS().ReadLines().Select(c=>c.Split(splitChars,StringSplitOptions.RemoveEmptyEntries)).Where(c=>c.Length == 3))
            {
                System.Drawing.Color c;
                if (!ColorTools.TryString2Color(line[1], out c, true, true)) continue;
                // Keeps an entry when its name contains "White" (case-sensitive) or its color is
                // not opaque 255,255,255. For example, opaque white named "Clear" is dropped.
                if (!(line[2].Contains("White") || c.A != 255 || c.R != 255 || c.G != 255 || c.B != 255))
                {
                    continue; //heutige Weiße sind leider scheiße.
                }

                var ec = EnumColor.FromColor(c, line[0], line[2]);
                yield return ec;
            }

        }
    }
}
