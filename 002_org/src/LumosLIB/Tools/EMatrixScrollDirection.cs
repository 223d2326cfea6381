/*
 * Enumerates the ways content can scroll across a matrix: None and Fill, the eight edge and corner
 * directions running from Top through Left, Bottom and Right, center-based horizontal and vertical
 * moves, Outside, Inside and Chessboard. Each member carries a T attribute holding a spaced form
 * of its name. Values are implicit and start at 0, so inserting a member renumbers every member
 * after it.
 */
using LumosLIB.Tools.I18n;

namespace LumosLIB.Tools {

    public enum EMatrixScrollDirection {

        [T("None")]
        None,

        [T("Fill")]
        Fill,

        [T("Top")]
        Top,

        [T("Left Top")]
        LeftTop,

        [T("Left")]
        Left,

        [T("Left Bottom")]
        LeftBottom,

        [T("Bottom")]
        Bottom,

        [T("Right Bottom")]
        RightBottom,

        [T("Right")]
        Right,

        [T("Right Top")]
        RightTop,

        [T("From Center Horizontal")]
        FromCenterHorizontal,

        [T("To Center Horizontal")]
        ToCenterHorizontal,

        [T("From Center Vertical")]
        FromCenterVertical,

        [T("To Center Vertical")]
        ToCenterVertical,

        [T("Outside")]
        Outside,

        [T("Inside")]
        Inside,

        [T("Chessboard")]
        Chessboard

    }

}
