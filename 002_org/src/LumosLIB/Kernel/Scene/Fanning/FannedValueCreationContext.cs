/*
 * Carries an operator string, its parts and a UI value type, all fixed at construction, plus a
 * settable format provider.
 */
using System;
using Lumos.GUI.UICustomization;

namespace LumosLIB.Kernel.Scene.Fanning
{
    public class FannedValueCreationContext
    {
        public readonly string Operator;
        public readonly Object[] Parts;
        public readonly EUiValueType ValueType;
        public IFormatProvider FormatProvider { get; set; }

        public FannedValueCreationContext(string op, Object[] parts, EUiValueType type)
        {
            Operator = op;
            Parts = parts;
            ValueType = type;
        }
    }
}
