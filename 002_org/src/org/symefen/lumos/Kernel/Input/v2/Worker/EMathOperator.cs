/*
 * Arithmetic operators for workers, each tagged through ParameterDescription with a key and a
 * display label.
 */
using LumosLIB.Attributes;

namespace org.symefen.lumos.Kernel.Input.v2.Worker {
    [ParameterDescription("Operator", "Operator")]
    public enum EMathOperator {
        /// <summary>
        /// NONE has value zero, so it is the default for an unset field.
        /// </summary>
        [ParameterDescription("NONE", "None")]
        NONE,

        [ParameterDescription("ADD", "Addition")]
        ADD,

        [ParameterDescription("SUB", "Subtraction")]
        SUB,

        [ParameterDescription("MUL", "Multiplication")]
        MUL,

        [ParameterDescription("DIV", "Devision")]
        DIV,

        [ParameterDescription("MOD", "Modulus")]
        MOD,

        [ParameterDescription("EXP", "Exponentiation")]
        EXP,

        [ParameterDescription("LOG", "Logarithm")]
        LOG,

        [ParameterDescription("MIN", "Minimum")]
        MIN,

        [ParameterDescription("MAX", "Maximum")]
        MAX
    }
}
