/*
 * Pairs a bool with the two texts it is displayed with. None of the three can be changed after
 * construction, and ToString returns the text that matches the value.
 */
using System;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A boolean with the texts it is shown with.
    /// </summary>
    [Serializable]
    public class LumosBoolean {
        public const string DEFAULT_TRUE_TEXT = "On";
        public const string DEFAULT_FALSE_TEXT = "Off";

        public bool Value { get; private set; }
        public string TrueText { get; private set; }
        public string FalseText { get; private set; }

        public LumosBoolean(bool value) : this(value, DEFAULT_TRUE_TEXT, DEFAULT_FALSE_TEXT) {
        }

        public LumosBoolean(bool value, string trueText, string falseText) {
            Value = value;
            TrueText = trueText;
            FalseText = falseText;
        }

        /// <summary>
        /// Casting a null reference throws, because Value is read from it.
        /// </summary>
        public static explicit operator bool(LumosBoolean b) => b.Value;

        public override bool Equals(object obj) {
            LumosBoolean other = obj as LumosBoolean;
            // Two instances with the same value but different texts are not equal.
            return other != null && other.Value == Value && other.TrueText == TrueText && other.FalseText == FalseText;
        }

        /// <summary>
        /// Only the bool is hashed; this stays consistent with Equals because equal objects share
        /// the same value.
        /// </summary>
        public override int GetHashCode() => Value.GetHashCode();

        public override string ToString() => Value ? TrueText : FalseText;
    }
}
