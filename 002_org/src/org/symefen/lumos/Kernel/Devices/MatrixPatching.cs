using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace org.symefen.lumos.Kernel.Devices {
    /// <summary>
    /// The devices patched into a matrix of Rows x Columns cells.
    /// </summary>
    [Serializable]
    public class MatrixPatching {
        private readonly List<MatrixPatch> patches = new List<MatrixPatch>();

        public MatrixPatching(int rows, int columns) {
            if (rows < 0) throw new ArgumentOutOfRangeException(nameof(rows));
            if (columns < 0) throw new ArgumentOutOfRangeException(nameof(columns));
            Rows = rows;
            Columns = columns;
        }

        public int Rows { get; }

        public int Columns { get; }

        public IEnumerable<MatrixPatch> AllPatches => patches.AsReadOnly();

        /// <summary>
        /// Adds the patch when it lies inside the matrix and overlaps no other patch; with force it
        /// is added as it is. Returns whether it was added.
        /// </summary>
        public bool AddPatch(MatrixPatch patch, bool force) {
            if (patch == null) throw new ArgumentNullException(nameof(patch));
            if (!force && (!new Rectangle(0, 0, Columns, Rows).Contains(patch.Region) || patches.Any(c => c.Region.IntersectsWith(patch.Region))))
                return false;
            patches.Add(patch);
            return true;
        }
    }
}
