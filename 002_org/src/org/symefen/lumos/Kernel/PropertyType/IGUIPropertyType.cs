/*
 * Comparable property type for the GUI; it exposes a value and returns type descriptors, either
 * for the whole type or for a named sub-part.
 */
using org.symefen.lumos.Kernel.Devices;

namespace org.symefen.lumos.Kernel.PropertyType {
    public interface IGUIPropertyType : System.IComparable<IGUIPropertyType> {
        object Value { get; }
        PropertyTypeDescriptor getTypeDescriptor(bool relative);
        PropertyTypeDescriptor getSubTypeDescriptor(bool relative, string subName);
    }
}
