/*
 * Read-only color grid indexed by row then column; Unwrap returns it as a Matrix.
 */
using System.Drawing;
using org.symefen.lumos.Kernel.Resource;

namespace org.symefen.lumos.Kernel.PropertyType {
    public interface IMatrix {
        int Rows { get; }
        int Columns { get; }
        bool Empty { get; }
        Color this[int row, int col] { get; }
        Matrix Unwrap();
    }
}
