/*
 * Stores one numeric channel value plus an optional EnumString tag and implements ILumosValue over
 * it. Base-value comparison and copying look only at Value, so two Raws with different Types can
 * still match as base values, while Equals also compares Type. Sub-value access sends names ending
 * in "type" to Type and every other name to Value.
 */
using System;
using System.Globalization;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A raw channel value, optionally with the enumeration entry (Type) it belongs to.
    /// </summary>
    [Serializable]
    public class Raw : ILumosValue, IFormattable {
        public double Value { get; set; }
        public EnumString Type { get; set; }

        public static explicit operator Raw(double d) => new Raw { Value = d };

        public static bool operator <(Raw a, Raw b) => a.Value < b.Value;
        public static bool operator >(Raw a, Raw b) => a.Value > b.Value;

        public override bool Equals(object obj) {
            Raw other = obj as Raw;
            // Equal objects always share Value, so hashing Value alone below stays consistent with
            // this Type-aware test.
            return other != null && other.Value == Value && Equals(other.Type, Type);
        }

        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => ToString(null, CultureInfo.InvariantCulture);

        /// <summary>
        /// Only Value is formatted; with no provider, 0.5 gives "0.5" whatever the machine culture.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) => Value.ToString(format, formatProvider ?? CultureInfo.InvariantCulture);

        #region ILumosValue
        public bool EqualsBaseValue(ILumosValue other) => (other as Raw)?.Value == Value;

        public bool SetBaseValue(ILumosValue baseValue) {
            Raw other = baseValue as Raw;
            if (other == null) return false;
            // Type is left unchanged; only the numeric part is taken over.
            Value = other.Value;
            return true;
        }

        /// <summary>
        /// Sub-names ending in "type" name the Type, all others the Value.
        /// </summary>
        public object GetSubValue(string subName) {
            if (subName.EndsWith("type", StringComparison.InvariantCultureIgnoreCase)) return Type;
            return Value;
        }

        public bool SetSubValue(string subName, object value) {
            if (subName.EndsWith("type", StringComparison.InvariantCultureIgnoreCase)) {
                // A value that is not an EnumString clears Type and still reports success.
                Type = value as EnumString;
                return true;
            }
            double d;
            if (!LumosTools.TryConvertToDouble(value, out d)) return false;
            Value = d;
            return true;
        }

        public ILumosValue Clone() => new Raw { Value = Value, Type = Type };

        public ILumosValue New() => new Raw();
        #endregion
    }
}
