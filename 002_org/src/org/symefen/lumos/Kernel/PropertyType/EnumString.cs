/*
 * An enumeration entry that is on no wheel (-1) and is not open; its caption and index alone
 * decide equality and hash.
 */
using System;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A text entry of an enumeration, at the given index.
    /// </summary>
    [Serializable]
    public class EnumString : AbstractEnumItem {
        public EnumString(string caption, int index) : base(caption, -1, false, index) {
        }

        public override bool Equals(object obj) {
            EnumString other = obj as EnumString;
            // "Red" at index 2 and "Red" at index 3 are different entries.
            return other != null && other.Caption == Caption && other.Index == Index;
        }

        /// <summary>
        /// A null caption hashes like the empty string.
        /// </summary>
        public override int GetHashCode() => (Caption ?? string.Empty).GetHashCode() + 17 * Index;

        public override string ToString() => Caption;
    }
}
