/*
 * A fixed-size grid of colours held in a two-dimensional array indexed [row, column], with an
 * Empty flag kept apart from the content. The constructor sets Empty and FromColors clears it.
 * Writing through the indexer or the row and column setters leaves the flag unchanged, so callers
 * set it themselves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// A grid of colours, Rows x Columns, addressed row first. Empty marks a matrix nothing has
    /// been drawn into yet.
    /// </summary>
    [Serializable]
    public class Matrix : IMatrix {
        private readonly Color[,] colors;

        public Matrix(int rows, int columns) {
            // Zero rows or columns are allowed and give a grid with no cells.
            if (rows < 0) throw new ArgumentOutOfRangeException(nameof(rows));
            if (columns < 0) throw new ArgumentOutOfRangeException(nameof(columns));
            // Cells start as default(Color), whose ARGB value is 0.
            colors = new Color[rows, columns];
            Empty = true;
        }

        public int Rows => colors.GetLength(0);

        public int Columns => colors.GetLength(1);

        public bool Empty { get; set; }

        public Color this[int row, int col] {
            get { return colors[row, col]; }
            set { colors[row, col] = value; }
        }

        /// <summary>
        /// The colours row by row.
        /// </summary>
        public IEnumerable<IEnumerable<Color>> Colors =>
            Enumerable.Range(0, Rows).Select(r => Enumerable.Range(0, Columns).Select(c => colors[r, c]).ToList()).ToList();

        /// <summary>
        /// The row must exist; with zero columns nothing is written.
        /// </summary>
        public void SetRowColor(int row, Color color) {
            for (int col = 0; col < Columns; col++) colors[row, col] = color;
        }

        public void SetColumnColor(int col, Color color) {
            for (int row = 0; row < Rows; row++) colors[row, col] = color;
        }

        /// <summary>
        /// A matrix of the given colours; it is not Empty.
        /// </summary>
        public static Matrix FromColors(Color[,] colors) {
            if (colors == null) throw new ArgumentNullException(nameof(colors));
            Matrix ret = new Matrix(colors.GetLength(0), colors.GetLength(1));
            // Array.Copy walks both arrays in row-major order, which keeps every cell in place
            // because the shapes match.
            Array.Copy(colors, ret.colors, colors.Length);
            ret.Empty = false;
            return ret;
        }

        public Matrix Clone() {
            Matrix ret = FromColors(colors);
            // FromColors clears Empty, so the flag is copied back afterwards.
            ret.Empty = Empty;
            return ret;
        }

        public Matrix Unwrap() => this;

        public override bool Equals(object obj) {
            Matrix other = obj as Matrix;
            // Cells are compared by ARGB value, because Color.Equals would also tell a named
            // colour from an unnamed one with the same components.
            return other != null && other.Empty == Empty && other.Rows == Rows && other.Columns == Columns &&
                   other.colors.Cast<Color>().Select(c => c.ToArgb()).SequenceEqual(colors.Cast<Color>().Select(c => c.ToArgb()));
        }

        /// <summary>
        /// Depends only on the size, e.g. 3 rows and 4 columns give 55.
        /// </summary>
        public override int GetHashCode() => Rows * 17 + Columns;
    }
}
