/*
 * Keeps at most one Gobo per wheel index in a sorted map, with -1 standing for the wheelless gobo.
 * MinValue picks the first non-negative wheel in that order. In the managed tree the gobos are
 * numbered 0, 1, 2 in wheel order, and reading puts each one back under its own GobowheelIndex.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Resource.Serializer;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// The gobos of a property, at most one per gobo wheel. The wheelless (generic) gobo is kept
    /// under the wheel -1; MinValue is the gobo of the lowest real wheel.
    /// </summary>
    [Serializable]
    public class LumosGobo : IResourceSerializerSupport {
        private const string GOBO_PREFIX = "Gobo_";

        private readonly SortedDictionary<int, Gobo> gobos = new SortedDictionary<int, Gobo>();

        public LumosGobo() {
        }

        public static explicit operator LumosGobo(Gobo g) {
            LumosGobo ret = new LumosGobo();
            // A null gobo gives an empty set.
            if (g != null) ret.gobos[g.GobowheelIndex] = g;
            return ret;
        }

        /// <summary>
        /// Null when only the generic gobo, or nothing at all, is held.
        /// </summary>
        public Gobo MinValue => gobos.Where(c => c.Key >= 0).Select(c => c.Value).FirstOrDefault();

        public Gobo GenericGobowheelGobo {
            get {
                Gobo g;
                return gobos.TryGetValue(-1, out g) ? g : null;
            }
        }

        public bool HasOnlyGenericGobowheelGobo => gobos.Count == 1 && GenericGobowheelGobo != null;

        public override bool Equals(object obj) {
            LumosGobo other = obj as LumosGobo;
            // Compares the wheel-and-gobo pairs in ascending wheel order.
            return other != null && other.gobos.SequenceEqual(gobos);
        }

        public override int GetHashCode() => gobos.Count;

        #region IResourceSerializerSupport
        public void BeforeSerialization() {
        }

        public void AfterDeserialization() {
        }

        public bool WriteToManagedTree(ManagedTreeItem item) {
            int i = 0;
            // The number in each name is a running count, not the wheel index.
            foreach (Gobo g in gobos.Values) item.setValue(GOBO_PREFIX + (i++).ToString(CultureInfo.InvariantCulture), g);
            return true;
        }

        public void ReadFromManagedTree(ManagedTreeItem item) {
            gobos.Clear();
            // Reading stops at the first missing number. A gobo whose wheel index repeats replaces
            // the earlier one.
            for (int i = 0; item.hasValue<Gobo>(GOBO_PREFIX + i); i++) {
                Gobo g = item.getValue<Gobo>(GOBO_PREFIX + i);
                gobos[g.GobowheelIndex] = g;
            }
        }
        #endregion
    }
}
