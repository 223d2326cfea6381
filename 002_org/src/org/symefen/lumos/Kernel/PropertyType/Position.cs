/*
 * A mutable pan/tilt pair used as a property value, with exact equality, a "pan;tilt" text form
 * and "pan" and "tilt" sub-values matched in any case. Nothing clamps or wraps the angles.
 */
using System;
using System.Globalization;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A pan/tilt position. Its text form is "pan;tilt", the form the fanned values parse.
    /// </summary>
    [Serializable]
    public class Position : ILumosValue, IFormattable {
        public double Pan { get; set; }
        public double Tilt { get; set; }

        public Position() {
        }

        public Position(double pan, double tilt) {
            Pan = pan;
            Tilt = tilt;
        }

        public override bool Equals(object obj) {
            Position other = obj as Position;
            // Exact double comparison, so 10 and 10.0000001 are different positions.
            return other != null && other.Pan == Pan && other.Tilt == Tilt;
        }

        public override int GetHashCode() => Pan.GetHashCode() + 17 * Tilt.GetHashCode();

        public override string ToString() => ToString(null, CultureInfo.InvariantCulture);

        public string ToString(string format, IFormatProvider formatProvider) {
            formatProvider = formatProvider ?? CultureInfo.InvariantCulture;
            // Example: pan 10.5 and tilt 20 with the invariant culture give "10.5;20".
            return Pan.ToString(format, formatProvider) + ";" + Tilt.ToString(format, formatProvider);
        }

        #region ILumosValue
        public bool EqualsBaseValue(ILumosValue other) => Equals(other);

        /// <summary>
        /// Copies both angles; any other value type returns false and changes nothing.
        /// </summary>
        public bool SetBaseValue(ILumosValue baseValue) {
            Position other = baseValue as Position;
            if (other == null) return false;
            Pan = other.Pan;
            Tilt = other.Tilt;
            return true;
        }

        /// <summary>
        /// The sub-values are "Pan" and "Tilt" (any case); other names have none.
        /// </summary>
        public object GetSubValue(string subName) {
            // subName must not be null, because Equals is called on it.
            if (subName.Equals("pan", StringComparison.InvariantCultureIgnoreCase)) return Pan;
            if (subName.Equals("tilt", StringComparison.InvariantCultureIgnoreCase)) return Tilt;
            return null;
        }

        public bool SetSubValue(string subName, object value) {
            double d;
            // The value is converted before the name is checked, so a value that is no number
            // returns false whatever the name. An unknown name with a number also returns false
            // and changes nothing.
            if (!LumosTools.TryConvertToDouble(value, out d)) return false;
            if (subName.Equals("pan", StringComparison.InvariantCultureIgnoreCase)) Pan = d;
            else if (subName.Equals("tilt", StringComparison.InvariantCultureIgnoreCase)) Tilt = d;
            else return false;
            return true;
        }

        /// <summary>
        /// A new instance, so changes to the clone do not reach this position.
        /// </summary>
        public ILumosValue Clone() => new Position(Pan, Tilt);

        /// <summary>
        /// A new position has pan 0 and tilt 0.
        /// </summary>
        public ILumosValue New() => new Position();
        #endregion
    }
}
