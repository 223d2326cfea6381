/*
 * Comparison operators; each ParameterDescription pairs a key with the symbol shown to users.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Input.v2.Worker {
    [ParameterDescription("Operator", "Operator")]
    public enum ECompareOperator {
        [ParameterDescription("NONE", "None")]
        NONE,

        /// <summary>
        /// The display labels are the operator symbols, such as &lt; for LT.
        /// </summary>
        [ParameterDescription("LT", "<")]
        LT,

        [ParameterDescription("LE", "<=")]
        LE,

        [ParameterDescription("GT", ">")]
        GT,

        [ParameterDescription("GE", ">=")]
        GE,

        [ParameterDescription("EQ", "==")]
        EQ,

        [ParameterDescription("NE", "!=")]
        NE
    }
}
