/*
 * Holds a two-axis scale and implements ILumosValue for it, treating both axes together as the
 * base value. Text output joins the axes with a semicolon in invariant culture. Sub-values are
 * reached by the exact names ScaleX and ScaleY, ignoring case.
 */
using System;
using System.Globalization;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A scale in X and Y. Its text form is "scaleX;scaleY", the form the fanned values parse.
    /// </summary>
    [Serializable]
    public class Scale : ILumosValue, IFormattable {
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }

        public Scale() {
        }

        public Scale(double scaleX, double scaleY) {
            ScaleX = scaleX;
            ScaleY = scaleY;
        }

        public override bool Equals(object obj) {
            Scale other = obj as Scale;
            return other != null && other.ScaleX == ScaleX && other.ScaleY == ScaleY;
        }

        /// <summary>
        /// Both axes feed the hash, matching the two fields Equals compares.
        /// </summary>
        public override int GetHashCode() => ScaleX.GetHashCode() + 17 * ScaleY.GetHashCode();

        public override string ToString() => ToString(null, CultureInfo.InvariantCulture);

        public string ToString(string format, IFormatProvider formatProvider) {
            formatProvider = formatProvider ?? CultureInfo.InvariantCulture;
            // For ScaleX 1.5 and ScaleY 2 this gives "1.5;2".
            return ScaleX.ToString(format, formatProvider) + ";" + ScaleY.ToString(format, formatProvider);
        }

        #region ILumosValue
        /// <summary>
        /// Unlike Raw and Strobe, both fields form the base value here, so this is plain Equals.
        /// </summary>
        public bool EqualsBaseValue(ILumosValue other) => Equals(other);

        public bool SetBaseValue(ILumosValue baseValue) {
            Scale other = baseValue as Scale;
            if (other == null) return false;
            ScaleX = other.ScaleX;
            ScaleY = other.ScaleY;
            return true;
        }

        /// <summary>
        /// The sub-values are "ScaleX" and "ScaleY" (any case); other names have none.
        /// </summary>
        public object GetSubValue(string subName) {
            if (subName.Equals("scalex", StringComparison.InvariantCultureIgnoreCase)) return ScaleX;
            if (subName.Equals("scaley", StringComparison.InvariantCultureIgnoreCase)) return ScaleY;
            // Names are matched whole, so "myScaleX" gives null rather than a value.
            return null;
        }

        public bool SetSubValue(string subName, object value) {
            double d;
            // The value is converted before the name is checked, so an unconvertible value returns
            // false even for a valid name, and an unknown name returns false after a successful
            // conversion.
            if (!LumosTools.TryConvertToDouble(value, out d)) return false;
            if (subName.Equals("scalex", StringComparison.InvariantCultureIgnoreCase)) ScaleX = d;
            else if (subName.Equals("scaley", StringComparison.InvariantCultureIgnoreCase)) ScaleY = d;
            else return false;
            return true;
        }

        public ILumosValue Clone() => new Scale(ScaleX, ScaleY);

        public ILumosValue New() => new Scale();
        #endregion
    }
}
