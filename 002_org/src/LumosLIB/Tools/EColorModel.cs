/*
 * Lists the three color models RGB, HSV and LAB, and each member carries a T attribute whose
 * string matches its name.
 */
using LumosLIB.Tools.I18n;

namespace LumosLIB.Tools {

    public enum EColorModel {

        [T("RGB")]
        RGB,
        [T("HSV")]
        HSV,
        [T("LAB")]
        LAB

    }

}
