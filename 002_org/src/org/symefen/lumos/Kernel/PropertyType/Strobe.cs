/*
 * Holds a strobe speed, an optional EnumString kind and an optional flash duration, and implements
 * ILumosValue with Speed as the base value. Equals compares all three fields, while base-value
 * comparison and copying use Speed alone. Sub-value names ending in "type" reach Type, exactly
 * "duration" reaches Duration, and all other names reach Speed.
 */
using System;
using System.Globalization;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A strobe: its speed, the kind of strobe (Type) and an optional flash duration.
    /// </summary>
    [Serializable]
    public class Strobe : ILumosValue, IFormattable {
        public double Speed { get; set; }
        public EnumString Type { get; set; }
        public double? Duration { get; set; }

        public static explicit operator Strobe(double speed) => new Strobe { Speed = speed };

        public static bool operator <(Strobe a, Strobe b) => a.Speed < b.Speed;
        public static bool operator >(Strobe a, Strobe b) => a.Speed > b.Speed;

        public override bool Equals(object obj) {
            Strobe other = obj as Strobe;
            return other != null && other.Speed == Speed && Equals(other.Type, Type) && other.Duration == Duration;
        }

        public override int GetHashCode() => Speed.GetHashCode();

        public override string ToString() => ToString(null, CultureInfo.InvariantCulture);

        /// <summary>
        /// Only Speed appears in the text form; Type and Duration are not written.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) => Speed.ToString(format, formatProvider ?? CultureInfo.InvariantCulture);

        #region ILumosValue
        public bool EqualsBaseValue(ILumosValue other) => (other as Strobe)?.Speed == Speed;

        public bool SetBaseValue(ILumosValue baseValue) {
            Strobe other = baseValue as Strobe;
            if (other == null) return false;
            Speed = other.Speed;
            return true;
        }

        /// <summary>
        /// Sub-names ending in "type" name the Type, "duration" the Duration, all others the Speed.
        /// </summary>
        public object GetSubValue(string subName) {
            if (subName.EndsWith("type", StringComparison.InvariantCultureIgnoreCase)) return Type;
            // The "type" test runs first, so it wins for any name ending that way; an unset
            // Duration comes back as null.
            if (subName.Equals("duration", StringComparison.InvariantCultureIgnoreCase)) return Duration;
            return Speed;
        }

        public bool SetSubValue(string subName, object value) {
            if (subName.EndsWith("type", StringComparison.InvariantCultureIgnoreCase)) {
                Type = value as EnumString;
                return true;
            }
            // The conversion result stays nullable so Duration can take it directly.
            double? d = LumosTools.TryConvertToDouble(value);
            if (subName.Equals("duration", StringComparison.InvariantCultureIgnoreCase)) {
                // An unconvertible value clears Duration to null and still returns true.
                Duration = d;
                return true;
            }
            // Speed, unlike Duration, needs a number: a failed conversion leaves it unchanged and
            // returns false.
            if (!d.HasValue) return false;
            Speed = d.Value;
            return true;
        }

        public ILumosValue Clone() => new Strobe { Speed = Speed, Type = Type, Duration = Duration };

        public ILumosValue New() => new Strobe();
        #endregion
    }
}
