using System;

namespace org.symefen.lumos.Kernel.PropertyType {
    /// <summary>
    /// Describes the type of a property value, absolute or relative (see IGUIPropertyType).
    /// </summary>
    [Serializable]
    public class PropertyTypeDescriptor {
    }
}
