/*
 * Holds a colour temperature as an int plus a state byte that separates "no temperature" (Null),
 * "neutral" (Empty) and a real number of kelvin. Null is the zero state, so every default(Kelvin)
 * is Null. CompareTo and Equals look at the state first and the number second. The comparisons
 * with an int and the casts use only the raw number. TryConvertToKelvin turns user input or stored
 * objects into a Kelvin.
 */
using System;
using System.Globalization;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A colour temperature in kelvin. default(Kelvin) is the null value (no temperature at all);
    /// Empty is a set but neutral temperature (drawn white, not compared).
    /// </summary>
    [Serializable]
    public struct Kelvin : IComparable<Kelvin>, IEquatable<Kelvin> {
        /// <summary>
        /// The order of these numbers matters: CompareTo compares them directly, so Null sorts
        /// before Empty and Empty before any value.
        /// </summary>
        private const byte STATE_NULL = 0;
        private const byte STATE_EMPTY = 1;
        private const byte STATE_VALUE = 2;

        // the range the colour temperature curves of ColorTempCalculator cover
        public static readonly Kelvin Min = new Kelvin(1000);
        /// <summary>
        /// Neither the public constructor nor TryConvertToKelvin enforces Min or Max.
        /// </summary>
        public static readonly Kelvin Max = new Kelvin(40000);
        public static readonly Kelvin Null = default(Kelvin);
        /// <summary>
        /// Empty keeps the number 0, so Empty differs from new Kelvin(0) only by its state and the
        /// two are not equal.
        /// </summary>
        public static readonly Kelvin Empty = new Kelvin(0, STATE_EMPTY);

        private readonly int _value;
        private readonly byte _state;

        public Kelvin(int value) : this(value, STATE_VALUE) {
        }

        private Kelvin(int value, byte state) {
            _value = value;
            _state = state;
        }

        public int Value => _value;
        public bool IsNull => _state == STATE_NULL;
        public bool IsEmpty => _state == STATE_EMPTY;

        /// <summary>
        /// Both casts return the stored number whatever the state, so Null and Empty both cast to
        /// 0.
        /// </summary>
        public static explicit operator double(Kelvin k) => k._value;
        public static explicit operator int(Kelvin k) => k._value;

        public static bool operator <(Kelvin a, Kelvin b) => a.CompareTo(b) < 0;
        public static bool operator >(Kelvin a, Kelvin b) => a.CompareTo(b) > 0;
        public static bool operator <=(Kelvin a, Kelvin b) => a.CompareTo(b) <= 0;
        public static bool operator >=(Kelvin a, Kelvin b) => a.CompareTo(b) >= 0;
        public static bool operator ==(Kelvin a, Kelvin b) => a.Equals(b);
        public static bool operator !=(Kelvin a, Kelvin b) => !a.Equals(b);
        /// <summary>
        /// These compare only the number and ignore the state, so both Null &lt; 1 and Empty &lt; 1
        /// are true.
        /// </summary>
        public static bool operator <(Kelvin a, int b) => a._value < b;
        public static bool operator >(Kelvin a, int b) => a._value > b;
        public static bool operator <=(Kelvin a, int b) => a._value <= b;
        public static bool operator >=(Kelvin a, int b) => a._value >= b;

        /// <summary>
        /// Null sorts before Empty, Empty before every temperature.
        /// </summary>
        public int CompareTo(Kelvin other) {
            // Example: Empty against new Kelvin(100) compares states 1 and 2 and gives a negative
            // result, whatever the numbers are.
            if (_state != other._state) return _state.CompareTo(other._state);
            return _value.CompareTo(other._value);
        }

        public bool Equals(Kelvin other) => _state == other._state && _value == other._value;
        public override bool Equals(object obj) => obj is Kelvin && Equals((Kelvin)obj);
        /// <summary>
        /// Null hashes to 0, Empty to -1 and a value to its own number.
        /// </summary>
        public override int GetHashCode() => _state == STATE_VALUE ? _value : -_state;

        public override string ToString() {
            if (IsNull) return string.Empty;
            if (IsEmpty) return "-";
            return _value.ToString(CultureInfo.InvariantCulture) + "K";
        }

        /// <summary>
        /// Accepts a Kelvin, a number, or a text like "3200", "3200K" or "3200 K"; "-" and an
        /// empty text give Empty.
        /// </summary>
        public static bool TryConvertToKelvin(object o, out Kelvin k) {
            // k starts as Null, so every false return also reports Null.
            k = Null;
            if (o == null) return false;
            // A boxed Kelvin is returned unchanged, even when it is Null or Empty.
            if (o is Kelvin) {
                k = (Kelvin)o;
                return true;
            }
            if (o is string s) {
                s = s.Trim();
                if (s.Length == 0 || s == "-") {
                    k = Empty;
                    return true;
                }
                // Any other non-blank text goes through RemoveTrailingUnits, and what is left is
                // read below as an invariant-culture number.
                o = ShittyUserInputTools.RemoveTrailingUnits(s).Trim();
            }
            // Example: "3200.5" gives 3200, because Math.Round rounds halves to even. Negative
            // numbers, NaN and numbers above int.MaxValue fail and leave k as Null.
            if (LumosTools.TryConvertToDouble(o, out double d, CultureInfo.InvariantCulture) && !double.IsNaN(d) && d >= 0 && d <= int.MaxValue) {
                k = new Kelvin((int)Math.Round(d));
                return true;
            }
            return false;
        }
    }
}
