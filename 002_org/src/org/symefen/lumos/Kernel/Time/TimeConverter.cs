/*
 * Converts between millisecond counts and text durations such as "1h30m" or "250ms". FormatTime
 * splits a count into hours, minutes, seconds and milliseconds and renders them in one of four
 * styles. TryParseString first checks the whole input against the shared regex, then reads each
 * unit in turn and sums it into milliseconds. ParseString is the throwing wrapper around
 * TryParseString. CalculateMinimumTimeFactor picks the coarsest unit that evenly divides a set of
 * values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Time {
    public class TimeConverter {
        public enum ETimeScale {
            MILISECOND,
            SECOND
        }

        public const long MS_PER_SECOND = 1000;
        public const long MS_PER_MINUTE = 60000;
        public const long MS_PER_HOUR = 3600000;
        /// <summary>
        /// Units must appear in the order h, m, s, then either bare digits or ms, each with 1 to 9
        /// digits; (?!s) keeps "5ms" from being read as minutes.
        /// </summary>
        private static readonly Regex timeRegex = new Regex("^([0-9]{1,9}h)?([0-9]{1,9}m(?!s))?([0-9]{1,9}s)?([0-9]{1,9}(ms)?)?$", RegexOptions.ExplicitCapture);

        public Regex TimeRegex => timeRegex;

        public string FormatTime(long? timeInMs, string format = "short", string valueOnNull = "") {
            if(!timeInMs.HasValue)
                return valueOnNull;
            else
                return FormatTime(timeInMs.Value, format);
        }

        public string FormatTime(long timeInMs, string format = "short") {
            if(String.IsNullOrWhiteSpace(format))
                format = "short";

            // Peels off units by remainder and division, e.g. 3723456 gives 456 ms, then 3723 s
            // gives 3 s, then 62 min gives 2 min and 1 h; hours are never wrapped, so 25 hours
            // stays 25.
            long milliseconds = timeInMs % MS_PER_SECOND;
            timeInMs -= milliseconds;
            timeInMs /= MS_PER_SECOND;

            long seconds = timeInMs % 60;
            timeInMs -= seconds;
            timeInMs /= 60;

            long minutes = timeInMs % 60;
            timeInMs -= minutes;
            timeInMs /= 60;

            long hours = timeInMs;

            // For 3723456 ms, "second" gives "01:02:03" with milliseconds dropped, "long" gives
            // "1h02m03s456ms", and "flat" gives "1h2m3s456ms" with zero units omitted.
            switch(format.ToLowerInvariant()) {
                case "second":
                    return string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
                case "long":
                    return string.Format(CultureInfo.InvariantCulture, "{0}h{1:00}m{2:00}s{3:000}ms", hours, minutes, seconds, milliseconds);
                case "flat":
                    string output = "";
                    if(hours > 0)
                        output += string.Format(CultureInfo.InvariantCulture, "{0}h", hours);

                    if(minutes > 0)
                        output += string.Format(CultureInfo.InvariantCulture, "{0}m", minutes);

                    if(seconds > 0)
                        output += string.Format(CultureInfo.InvariantCulture, "{0}s", seconds);

                    // Writes "0ms" when every unit is zero, so the flat style never returns an
                    // empty string.
                    if(milliseconds > 0 || String.IsNullOrWhiteSpace(output))
                        output += string.Format(CultureInfo.InvariantCulture, "{0}ms", milliseconds);

                    return output;
                // Shows only the largest non-zero unit and the next one down, so 3456 ms becomes
                // "03s456ms" and 3723456 ms becomes "1h02m".
                default:
                    if(hours > 0)
                        return string.Format(CultureInfo.InvariantCulture, "{0}h{1:00}m", hours, minutes);
                    if(minutes > 0)
                        return string.Format(CultureInfo.InvariantCulture, "{0:00}m{1:00}s", minutes, seconds);
                    if(seconds > 0)
                        return string.Format(CultureInfo.InvariantCulture, "{0:00}s{1:000}ms", seconds, milliseconds);
                    return string.Format(CultureInfo.InvariantCulture, "{0}ms", milliseconds);
            }
        }

        public long ParseString(string input, ETimeScale numericInput = ETimeScale.MILISECOND, ETimeScale outputValue = ETimeScale.MILISECOND) {
            long value;
            if(!TryParseString(input, out value, numericInput, outputValue))
                throw new ArgumentException("Invalid input String.");

            return value;
        }

        public bool TryParseString(string input, out long time, ETimeScale numericInput = ETimeScale.MILISECOND, ETimeScale outputValue = ETimeScale.MILISECOND) {
            // Callers see -1 whenever parsing fails.
            time = -1;

            if(string.IsNullOrWhiteSpace(input))
                return false;

            Match match = TimeRegex.Match(input);
            if(!match.Success)
                return false;

            long ret = 0;

            // With numericInput set to SECOND, "42" becomes 42000 ms.
            if(LumosLIB.Tools.LumosTools.IsNumeric(input)) {
                // Wenn die eingabe nur Ziffern enthält, ist es eine Millisekundenangabe
                ret = System.Convert.ToInt64(input);
                if(numericInput == ETimeScale.SECOND)
                    ret *= MS_PER_SECOND;
            }
            else {
                // Each unit is cut from the input after it is read, so the last pattern, which
                // also accepts bare digits, sees only the leftover millisecond part. For example,
                // "1h30m15s250" sums 3600000 + 1800000 + 15000 + 250 = 5415250.
                string part = Regex.Match(input, "[0-9]{1,9}h").Value;
                part = part.Replace("h", "");
                if(!string.IsNullOrEmpty(part))
                    ret += System.Convert.ToInt32(part) * MS_PER_HOUR;
                input = Regex.Replace(input, "[0-9]{1,9}h", "");

                part = Regex.Match(input, "[0-9]{1,9}m(?!s)").Value; // parse for min but not for milliseconds
                part = part.Replace("m", "");
                if(!string.IsNullOrEmpty(part))
                    ret += System.Convert.ToInt32(part) * MS_PER_MINUTE;
                input = Regex.Replace(input, "[0-9]{1,9}m(?!s)", "");

                part = Regex.Match(input, "[0-9]{1,9}s").Value;
                part = part.Replace("s", "");
                if(!string.IsNullOrEmpty(part))
                    ret += System.Convert.ToInt32(part) * MS_PER_SECOND;
                input = Regex.Replace(input, "[0-9]{1,9}s", "");

                // Accepts either "250ms" or a bare trailing "250", because the regex allows both
                // forms in this position.
                part = Regex.Match(input, "[0-9]{1,9}(ms)?").Value;
                part = part.Replace("ms", "");
                if(!string.IsNullOrEmpty(part))
                    ret += System.Convert.ToInt32(part);
            }

            // Integer division truncates, so 1999 ms with SECOND output yields 1.
            if(outputValue == ETimeScale.SECOND)
                ret /= MS_PER_SECOND;

            time = ret;
            return true;
        }

        /// <summary>
        /// Returns the largest of hour, minute and second that divides every non-zero value, else
        /// 1; zeros are ignored, and an empty or all-zero input returns defaultValue. For example,
        /// [7200000, 1800000] fails the hour test because 1800000 is 30 minutes, so the result is
        /// 60000.
        /// </summary>
        public long CalculateMinimumTimeFactor(IEnumerable<long> values, long defaultValue = 1) {
            if(values.Empty())
                return defaultValue;

            List<long> all = values.Where(c => c != 0).ToList();
            if(all.Count == 0)
                return defaultValue;

            if(all.All(c => c % MS_PER_HOUR == 0))
                return MS_PER_HOUR;

            if(all.All(c => c % MS_PER_MINUTE == 0))
                return MS_PER_MINUTE;

            if(all.All(c => c % MS_PER_SECOND == 0))
                return MS_PER_SECOND;

            return 1;
        }
    }
}
