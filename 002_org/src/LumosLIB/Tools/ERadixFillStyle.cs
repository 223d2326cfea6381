/*
 * Lists radix fill styles: None, or the ColumnToRing and RowToRing mappings, each tagged with a T
 * string.
 */
using LumosLIB.Tools.I18n;

namespace LumosLIB.Tools {

    public enum ERadixFillStyle {

        [T("None")]
        None,

        [T("Column To Ring")]
        ColumnToRing,

        [T("Row To Ring")]
        RowToRing

    }

}
