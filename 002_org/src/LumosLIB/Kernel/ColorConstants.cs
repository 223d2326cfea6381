/*
 * Maps color channel names, single letters and short codes onto a fixed set of channel names, and
 * derives lowercase abbreviations from those names. KnownColorChannels holds the sixteen plain
 * names, groups them into sequences and resolves letters or two-letter codes to them. The static
 * constructor builds the abbreviation set from those groups by calling ToAbbreviation with
 * checking off, and later calls to IsKnownColorAbbreviation and checked ToAbbreviation look inputs
 * up in that set. CreateColorChannelName turns a letter, code or name into a channel name and
 * swaps cyan and the three white shades for prefixed names. GetColortemp gives a fixed Kelvin
 * value for white and amber channels.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.DeviceProperties;
using org.symefen.lumos.Kernel.PropertyType;

namespace LumosLIB.Kernel
{
    /// <summary>
    /// Class provides Constants, Methods and already created values for Color Constants.
    /// </summary>
    public static class ColorConstants
    {
        /// <summary>
        /// Plain channel names plus lookups from one-letter and two-letter codes; the groupings
        /// below are iterator methods, so each call builds a fresh lazy sequence.
        /// </summary>
        public static class KnownColorChannels
        {
            private static readonly ILumosLog log = new SingleLogDecorator(LumosLogger.getInstance(typeof(KnownColorChannels))) { ReLogCount = uint.MaxValue };
            public static readonly string RED = "Red";
            public static readonly string GREEN = "Green";
            public static readonly string BLUE = "Blue";
            public static readonly string CYAN = "Cyan";
            public static readonly string MAGENTA = "Magenta";
            public static readonly string YELLOW = "Yellow";
            public static readonly string WHITE = "White";
            public static readonly string WARM_WHITE = "Warm White";
            public static readonly string NATURAL_WHITE = "Natural White";
            public static readonly string COLD_WHITE = "Cold White";
            public static readonly string AMBER = "Amber";
            public static readonly string UV = "UV";
            public static readonly string INDIGO = "Indigo";
            public static readonly string LIME = "Lime";
            public static readonly string MINT = "Mint";
            public static readonly string RED_ORANGE = "Red Orange";

            public static IEnumerable<string> AllRGBChannelEnumerable()
            {
                // Yields 13 names in group order: red, green and blue, then the six RGB+ names,
                // then warm, natural and cold white and UV.
                return RGBChannelEnumerable().Concat(RGBPlusChannelEnumerable()).Concat(ExtendedRGBChannelEnumerable());
            }

            public static IEnumerable<string> RGBChannelEnumerable()
            {
                yield return RED;
                yield return GREEN;
                yield return BLUE;
            }

            public static IEnumerable<string> RGBPlusChannelEnumerable()
            {
                yield return WHITE;
                yield return AMBER;
                yield return INDIGO;
                yield return LIME;
                yield return MINT;
                yield return RED_ORANGE;
            }

            public static IEnumerable<string> ExtendedRGBChannelEnumerable()
            {
                yield return WARM_WHITE;
                yield return NATURAL_WHITE;
                yield return COLD_WHITE;
                yield return UV;
            }

            public static IEnumerable<string> CMYChannelEnumerable()
            {
                yield return CYAN;
                yield return MAGENTA;
                yield return YELLOW;
            }

            public static IEnumerable<string> KnownChannelEnumerable()
            {
                // Adding cyan, magenta and yellow gives 16 names, which contain each plain
                // constant above exactly once.
                return AllRGBChannelEnumerable().Concat(CMYChannelEnumerable());
            }

            /// <summary>
            /// Matching ignores case, so 'R' and 'r' both give "Red"; a letter without a case, such
            /// as 'n', returns null, and no letter maps to mint, red orange or the warm, natural
            /// and cold whites.
            /// </summary>
            public static string ChannelCharToString(char c, bool logWarn = true)
            {
                c = char.ToLowerInvariant(c);
                switch (c)
                {
                    case 'r':
                        return RED;
                    case 'g':
                        return GREEN;
                    case 'b':
                        return BLUE;
                    case 'c':
                        return CYAN;
                    case 'm':
                        return MAGENTA;
                    case 'y':
                        return YELLOW;
                    // RGB+
                    case 'a':
                        return AMBER;
                    case 'w':
                        return WHITE;
                    case 'i':
                        return INDIGO;
                    case 'l':
                        return LIME;
                    case 'u':
                        // 'u' and 'd' still resolve, to UV and Amber, but they log a warning
                        // unless logWarn is false.
                        if (logWarn) log.Warn("Maybe wrong declaration in DDF? ColorChannel: U? Is UV meant?");
                        return UV;
                    case 'd':
                        if (logWarn) log.Warn("Maybe wrong declaration in DDF? ColorChannel: D? Is Dark Orange = Amber meant?");
                        return AMBER;
                    // These letters leave the switch and get the same null result as any other
                    // unmatched character.
                    case 'e':
                    case 'f':
                    case 'h':
                    case 'j':
                    case 'k':
                    case 'v':
                    case 'x':
                        break;
                }
                return null;
            }

            /// <summary>
            /// Two-letter codes are resolved without regard to case, so "WW" gives "Warm White" and
            /// "do" gives "Amber". One-character input goes to ChannelCharToString with warnings
            /// on. Any other string, including a full name such as "Red", returns null.
            /// </summary>
            public static string ChannelStringToString(string input)
            {
                // Null or empty input returns the text "Unknown!" rather than null, so a caller
                // that falls back on a null result does not fall back here.
                if (string.IsNullOrEmpty(input)) return "Unknown!";
                switch (input.ToLowerInvariant())
                {
                    case "uv":
                        return UV;
                    case "do":
                        return AMBER;
                    case "cw":
                        return COLD_WHITE;
                    case "nw":
                        return NATURAL_WHITE;
                    case "ww":
                        return WARM_WHITE;
                    // RGB+
                    case "cb":
                        return INDIGO;
                    case "lg":
                        return LIME;
                    case "mi":
                        return MINT;
                    case "ro":
                        return RED_ORANGE;
                    default:
                        if (input.Length == 1)
                            return ChannelCharToString(input[0]);
                        break;
                }
                return null;
            }
        }
        /// <summary>
        /// CreateColorChannelName returns these names for cyan and the warm, cold and natural
        /// whites; each puts a prefix before the color name.
        /// </summary>
        public static readonly string RGB_CYAN_NAME = "X_RGB_Cyan";
        public static readonly string RGB_WARM_WHITE_NAME = "Z_Warm White";
        public static readonly string RGB_COLD_WHITE_NAME = "Y_Cold White";
        public static readonly string RGB_NATURAL_WHITE_NAME = "W_Natural White";


        /// <summary>
        /// Lowercase abbreviations, filled once by the static constructor and only read afterwards.
        /// </summary>
        private static readonly HashSet<string> _knownAbbreviations;

        /// <summary>
        /// Most names contribute their first letter. Mint contributes "mi", and multiword or
        /// extended names go through ToAbbreviation, so "Red Orange" contributes the initials of
        /// "red" and "orange".
        /// </summary>
        static ColorConstants()
        {
            _knownAbbreviations = new HashSet<string>();
            _knownAbbreviations.AddRange(KnownColorChannels.RGBChannelEnumerable().Select(c => c.Substring(0, 1).ToLowerInvariant()));
            _knownAbbreviations.AddRange(KnownColorChannels.RGBPlusChannelEnumerable().Select(c =>
            {
                if (string.Equals(c, KnownColorChannels.MINT))
                    return c.Substring(0, 2).ToLowerInvariant();
                if (string.Equals(c, KnownColorChannels.RED_ORANGE))
                    return ToAbbreviation(c, false);
                return c.Substring(0, 1).ToLowerInvariant();
            }));
            _knownAbbreviations.AddRange(KnownColorChannels.CMYChannelEnumerable().Select(c => c.Substring(0, 1).ToLowerInvariant()));
            // The white shades contribute their word initials, and UV has no space and only two
            // letters, so it is kept whole as "uv".
            _knownAbbreviations.AddRange(KnownColorChannels.ExtendedRGBChannelEnumerable().Select(c => ToAbbreviation(c, false)));
        }

        public static bool IsKnownColorAbbreviation(string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return false;

            input = input.ToLowerInvariant();
            // Inputs of one or two characters must match an abbreviation exactly, so "re" is
            // unknown even though "r" is known.
            if (input.Length <= 2)
                return _knownAbbreviations.Contains(input);
            // Longer inputs pass if their first one or two letters are known, so "Red" passes
            // through "r", while "xyz" fails both checks.
            return _knownAbbreviations.Contains(input.Substring(0, 1)) || _knownAbbreviations.Contains(input.Substring(0, 2));
        }

        /// <summary>
        /// Returns a lowercase abbreviation or null. With check true the result must pass
        /// IsKnownColorAbbreviation; with check false any non-blank input yields a result.
        /// </summary>
        public static string ToAbbreviation(string input, bool check = true)
        {
            if (string.IsNullOrWhiteSpace(input)) return null;

            input = input.Trim().ToLowerInvariant();

            string result = null;
            // The four prefixed channel names map straight to fixed codes before any splitting, so
            // "Z_Warm White" gives "ww" and not the initials of its three words.
            if (input.EqualsIgnoreCase(RGB_CYAN_NAME)) return "c";
            if (input.EqualsIgnoreCase(RGB_WARM_WHITE_NAME)) return "ww";
            if (input.EqualsIgnoreCase(RGB_NATURAL_WHITE_NAME)) return "nw";
            if (input.EqualsIgnoreCase(RGB_COLD_WHITE_NAME)) return "cw";
            if (input.Contains(' '))
            {
                // Takes the first character of each non-empty word and joins them with Implode, so
                // "Cold White" uses c and w; a checked result that is unknown becomes null.
                result = input.Split(' ').Select(c => c.Trim()).NotNullOrEmpty().Select(c => c[0]).Implode();
                if (check && !IsKnownColorAbbreviation(result))
                    result = null;
            }
            else
            {
                if (check)
                {
                    // A known two-letter prefix wins, so "Mint" gives "mi". "Magenta" gives "m"
                    // because "ma" is unknown. If neither prefix is known, as with "Purple", the
                    // result stays null.
                    if (input.Length >= 2 && IsKnownColorAbbreviation(input.Substring(0, 2)))
                        result = input.Substring(0, 2);
                    else if (IsKnownColorAbbreviation(input.Substring(0, 1)))
                        result = input.Substring(0, 1);
                }
                else
                    result = input.Length > 2 ? input.Substring(0, 2) : input;
            }
            return result;
        }

        /// <summary>
        /// Creates color channel name
        /// </summary>
        /// <param name="input">the known string for a color channel. Like c, r, red or Cyan.</param>
        /// <returns>the display string for the created color channel.</returns>
        public static string CreateColorChannelName(string input)
        {
            // Convenience overload that throws away the display name.
            string name;
            return CreateColorChannelName(input, out name);
        }

        /// <summary>
        /// Creates a proper color channel name.
        /// </summary>
        /// <param name="input">the known string for a color channel. Like c, r, red or Cyan.</param>
        /// <param name="displayName"></param>
        /// <returns>the display string for the created color channel.</returns>
        public static string CreateColorChannelName(string input, out string displayName)
        {
            // displayName stays null for every channel except cyan and the three white shades.
            displayName = null;
            if (input == null) return null;

            string rawName;
            if (input.Length == 1)
            {
                // An unknown single letter becomes its uppercase form, so "q" gives "Q".
                rawName = KnownColorChannels.ChannelCharToString(input[0]) ??
                          input.ToUpperInvariant();
            }
            else
            {
                // Two-letter codes resolve through ChannelStringToString, and other strings fall
                // back to ToCamelcase. An empty string also reaches this branch and yields
                // "Unknown!".
                rawName = KnownColorChannels.ChannelStringToString(input) ??
                          input.ToCamelcase();
            }

            // Both the plain name and the prefixed name are accepted as rawName, so "c" returns
            // "X_RGB_Cyan" with displayName "Cyan".
            if (KnownColorChannels.CYAN.EqualsIgnoreCase(rawName) ||
                RGB_CYAN_NAME.EqualsIgnoreCase(rawName))
            {
                displayName = KnownColorChannels.CYAN;
                return RGB_CYAN_NAME;
            }
            if (KnownColorChannels.WARM_WHITE.EqualsIgnoreCase(rawName) ||
                RGB_WARM_WHITE_NAME.EqualsIgnoreCase(rawName))
            {
                displayName = KnownColorChannels.WARM_WHITE;
                return RGB_WARM_WHITE_NAME;
            }
            if (KnownColorChannels.NATURAL_WHITE.EqualsIgnoreCase(rawName) ||
                RGB_NATURAL_WHITE_NAME.EqualsIgnoreCase(rawName))
            {
                displayName = KnownColorChannels.NATURAL_WHITE;
                return RGB_NATURAL_WHITE_NAME;
            }
            if (KnownColorChannels.COLD_WHITE.EqualsIgnoreCase(rawName) ||
                RGB_COLD_WHITE_NAME.EqualsIgnoreCase(rawName))
            {
                displayName = KnownColorChannels.COLD_WHITE;
                return RGB_COLD_WHITE_NAME;
            }
            // All other channels keep the resolved name, so "r" returns "Red" with displayName
            // null.
            return rawName;
        }

        /// <summary>
        /// Only the prefixed white names and the plain White and Amber names match, so a plain
        /// "Warm White" returns null. This method passes on only those five types, so the overload
        /// below never throws when called from here.
        /// </summary>
        public static Kelvin? GetColortemp(string channelName)
        {
            if (channelName.EqualsIgnoreCase(RGB_COLD_WHITE_NAME))
                return GetColortemp(EPropertyType.ColdWhite);
            if (channelName.EqualsIgnoreCase(RGB_WARM_WHITE_NAME))
                return GetColortemp(EPropertyType.WarmWhite);
            if (channelName.EqualsIgnoreCase(RGB_NATURAL_WHITE_NAME))
                return GetColortemp(EPropertyType.NaturalWhite);
            if (channelName.EqualsIgnoreCase(KnownColorChannels.WHITE))
                return GetColortemp(EPropertyType.White);
            if (channelName.EqualsIgnoreCase(KnownColorChannels.AMBER))
                return GetColortemp(EPropertyType.Amber);
            return null;
        }

        /// <summary>
        /// Fixed values run from 2000 K for Amber up to 7000 K for ColdWhite; any other type throws
        /// ArgumentException.
        /// </summary>
        public static Kelvin GetColortemp(EPropertyType type)
        {
            switch (type)
            {
                case EPropertyType.Amber:
                    return new Kelvin(2000);
                case EPropertyType.WarmWhite:
                    return new Kelvin(3200);
                case EPropertyType.NaturalWhite:
                    return new Kelvin(4000);
                case EPropertyType.White:
                    return new Kelvin(6500);
                case EPropertyType.ColdWhite:
                    return new Kelvin(7000);
                default:
                    throw new ArgumentException("Invalid Value of type: " + type);
            }
        }
    }
}
