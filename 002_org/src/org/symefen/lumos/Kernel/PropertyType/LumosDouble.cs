/*
 * Holds an optional base number (MinValue) plus per-index numbers in a sorted map. GetValueFor and
 * the sub-value API read an index's own number when there is one and otherwise fall back to
 * MinValue. Numeric sub-names address indices; every other name addresses the base number. Equals
 * includes the index numbers, while EqualsBaseValue and SetBaseValue deal only with MinValue. The
 * managed tree stores the base number and one "Index_n" entry per index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Resource.Serializer;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A number value of a property; MinValue is null while no number is set. Single indices (e.g.
    /// the cells of a device) may hold a value of their own; the others take MinValue.
    /// </summary>
    [Serializable]
    public class LumosDouble : ILumosValue, IFormattable, IResourceSerializerSupport {
        private const string INDEX_PREFIX = "Index_";

        /// <summary>
        /// Sorted by index, so serialization writes the indices in ascending order.
        /// </summary>
        private readonly SortedDictionary<int, double> indexValues = new SortedDictionary<int, double>();

        public double? MinValue { get; set; }

        public LumosDouble() {
        }

        public static explicit operator LumosDouble(double d) => new LumosDouble { MinValue = d };

        /// <summary>
        /// The value of the given index, MinValue when the index has no value of its own.
        /// </summary>
        public double? GetValueFor(int index) {
            double d;
            // Example: with MinValue 5 and index 3 set to 8, index 3 gives 8 and index 4 gives 5.
            return indexValues.TryGetValue(index, out d) ? d : MinValue;
        }

        // a missing number compares as neither lower nor greater, like double?
        public static bool operator <(LumosDouble a, LumosDouble b) => a?.MinValue < b?.MinValue;
        /// <summary>
        /// A null LumosDouble operand reads as no number through ?., so these operators do not
        /// throw on null.
        /// </summary>
        public static bool operator >(LumosDouble a, LumosDouble b) => a?.MinValue > b?.MinValue;
        /// <summary>
        /// The static object.Equals handles null operands before calling the override.
        /// </summary>
        public static bool operator ==(LumosDouble a, LumosDouble b) => Equals(a, b);
        public static bool operator !=(LumosDouble a, LumosDouble b) => !Equals(a, b);

        public override bool Equals(object obj) {
            LumosDouble other = obj as LumosDouble;
            return other != null && other.MinValue == MinValue && other.indexValues.EqualsContent(indexValues);
        }

        /// <summary>
        /// Only MinValue is hashed; this stays consistent with Equals, which also requires equal
        /// MinValue.
        /// </summary>
        public override int GetHashCode() => MinValue.GetHashCode();

        public override string ToString() => ToString(null, CultureInfo.InvariantCulture);

        /// <summary>
        /// No number gives an empty text.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) =>
            MinValue.HasValue ? MinValue.Value.ToString(format, formatProvider ?? CultureInfo.InvariantCulture) : string.Empty;

        #region ILumosValue
        /// <summary>
        /// Ignores the index numbers.
        /// </summary>
        public bool EqualsBaseValue(ILumosValue other) => (other as LumosDouble)?.MinValue == MinValue;

        public bool SetBaseValue(ILumosValue baseValue) {
            LumosDouble other = baseValue as LumosDouble;
            if (other == null) return false;
            // Only MinValue is copied; this object's own index numbers stay as they are.
            MinValue = other.MinValue;
            return true;
        }

        /// <summary>
        /// A sub-name that is a number names an index; every other name reads MinValue.
        /// </summary>
        public object GetSubValue(string subName) {
            int index;
            // NumberStyles.Integer allows a sign, so "-1" addresses index -1; null and non-numeric
            // names read MinValue.
            if (int.TryParse(subName, NumberStyles.Integer, CultureInfo.InvariantCulture, out index)) return GetValueFor(index);
            return MinValue;
        }

        public bool SetSubValue(string subName, object value) {
            double? d = LumosTools.TryConvertToDouble(value);
            int index;
            if (int.TryParse(subName, NumberStyles.Integer, CultureInfo.InvariantCulture, out index)) {
                // A value that converts to no number removes the index's own number, so the index
                // falls back to MinValue. For a non-numeric name the same value clears MinValue
                // instead. Either way the method returns true.
                if (d.HasValue) indexValues[index] = d.Value; else indexValues.Remove(index);
            } else
                MinValue = d;
            return true;
        }

        public ILumosValue Clone() {
            LumosDouble ret = new LumosDouble { MinValue = MinValue };
            // Copies each index number into the clone's own map.
            foreach (var kv in indexValues) ret.indexValues[kv.Key] = kv.Value;
            return ret;
        }

        public ILumosValue New() => new LumosDouble();
        #endregion

        #region IResourceSerializerSupport
        public void BeforeSerialization() {
        }

        public void AfterDeserialization() {
        }

        public bool WriteToManagedTree(ManagedTreeItem item) {
            // MinValue is left out when unset, and ReadFromManagedTree then reads it back as null.
            if (MinValue.HasValue) item.setValue("MinValue", MinValue.Value);
            // Example: index 3 holding 8.5 is written as "Index_3" = 8.5.
            foreach (var kv in indexValues) item.setValue(INDEX_PREFIX + kv.Key.ToString(CultureInfo.InvariantCulture), kv.Value);
            return true;
        }

        public void ReadFromManagedTree(ManagedTreeItem item) {
            MinValue = item.hasValue<double>("MinValue") ? item.getValue<double>("MinValue") : (double?)null;
            indexValues.Clear();
            // Only prefixed attributes that hold a double are read; the text after the prefix is
            // parsed as an invariant-culture integer index.
            foreach (var a in item.Attributes.Where(c => c.Left.StartsWith(INDEX_PREFIX) && c.Right is double))
                indexValues[int.Parse(a.Left.Substring(INDEX_PREFIX.Length), CultureInfo.InvariantCulture)] = (double)a.Right;
        }
        #endregion
    }
}
