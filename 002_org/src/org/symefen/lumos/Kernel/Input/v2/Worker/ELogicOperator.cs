/*
 * Logic operators for workers, each tagged through ParameterDescription with a key and a display
 * label.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Input.v2.Worker {
    [ParameterDescription("Operator", "Operator")]
    public enum ELogicOperator {
        /// <summary>
        /// NONE is the first member, so it is the zero default.
        /// </summary>
        [ParameterDescription("NONE", "None")]
        NONE,

        [ParameterDescription("AND", "AND")]
        AND,

        [ParameterDescription("OR", "OR")]
        OR,

        [ParameterDescription("NAND", "NAND")]
        NAND,

        [ParameterDescription("NOR", "NOR")]
        NOR,

        [ParameterDescription("XOR", "XOR")]
        XOR,

        [ParameterDescription("XNOR", "XNOR")]
        XNOR,

        [ParameterDescription("NOT", "NOT")]
        NOT,

        [ParameterDescription("EQUAL", "EQUAL")]
        EQUAL,

        [ParameterDescription("SINGLE", "SINGLE")]
        SINGLE
    }
}
