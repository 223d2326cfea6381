/*
 * Value types for a framing shutter: a Blade holds one Trust and Angle pair, and Blades holds
 * exactly four Blade objects made at construction. Blades compares and hashes them slot by slot,
 * in order, and formats them as "trust:angle" pairs joined by "; ".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// One framing-shutter blade: how far it is driven in (Trust) and its angle.
    /// </summary>
    [Serializable]
    public class Blade {
        public double Trust { get; private set; }
        public double Angle { get; private set; }

        /// <summary>
        /// Blade is mutable and the Blades indexer hands out the stored instances, so setting
        /// values through it changes the owning Blades, its equality and its hash code.
        /// </summary>
        public void SetTrustAngle(double trust, double angle) {
            Trust = trust;
            Angle = angle;
        }

        public override bool Equals(object obj) {
            Blade other = obj as Blade;
            // Exact double comparison: a Trust of 0.1 + 0.2 is not equal to 0.3.
            return other != null && other.Trust == Trust && other.Angle == Angle;
        }

        public override int GetHashCode() => Trust.GetHashCode() + 17 * Angle.GetHashCode();

        public string ToString(string format, IFormatProvider formatProvider) =>
            Trust.ToString(format, formatProvider) + ":" + Angle.ToString(format, formatProvider);
    }

    /// <summary>
    /// The four blades of a framing shutter, indexed 0 to 3.
    /// </summary>
    [Serializable]
    public class Blades : IEnumerable<Blade>, IFormattable {
        public const int BLADE_COUNT = 4;

        /// <summary>
        /// Every slot is filled here, so the indexer never returns null; an index outside 0 to 3
        /// throws IndexOutOfRangeException.
        /// </summary>
        private readonly Blade[] blades = Enumerable.Range(0, BLADE_COUNT).Select(c => new Blade()).ToArray();

        public Blade this[int index] => blades[index];

        public IEnumerator<Blade> GetEnumerator() => ((IEnumerable<Blade>)blades).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override bool Equals(object obj) {
            Blades other = obj as Blades;
            // SequenceEqual calls Blade.Equals per slot, so the same blades in swapped slots are
            // not equal.
            return other != null && other.blades.SequenceEqual(blades);
        }

        /// <summary>
        /// Order-sensitive fold over the four blade hashes, h * 17 + hash, starting from 0.
        /// </summary>
        public override int GetHashCode() => blades.Aggregate(0, (h, b) => h * 17 + b.GetHashCode());

        public override string ToString() => ToString(null, CultureInfo.InvariantCulture);

        /// <summary>
        /// A null provider falls back to the invariant culture; with blade 0 at Trust 0.5 and Angle
        /// 10 and the rest unset, ToString() gives "0.5:10; 0:0; 0:0; 0:0".
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider) =>
            string.Join("; ", blades.Select(c => c.ToString(format, formatProvider ?? CultureInfo.InvariantCulture)));
    }
}
