/*
 * Marks a field with an EUiValueType; the constructor throws ArgumentException for Unknown, so
 * every applied attribute carries a concrete type.
 */
using System;

namespace Lumos.GUI.UICustomization {
    [AttributeUsage(AttributeTargets.Field)]
    public class UiValueTypeAttribute : Attribute {
        public readonly EUiValueType Type;

        public UiValueTypeAttribute(EUiValueType type) {
            if(type == EUiValueType.Unknown)
                throw new ArgumentException("Use with Unknown Type not permitted!");
            Type = type;
        }
    }
}
