/*
 * GUI view of a property value: the value itself, how multiple device groups are handled, fanning
 * group size, read-only flag, its type and attached contexts.
 */
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.PropertyType;

namespace org.symefen.lumos.Kernel.PropertyValue {
    public interface IGUIPropertyValue {
        object GUIValue { get; }
        EPropertyValueGroupHandling GUIGroupHandling { get; }
        int GUIFanningGroupSize { get; }
        bool IsReadOnly { get; }
        IGUIPropertyType GUIType { get; }
        ReadOnlyCollection<GUIAttachableContext> GUIValueAttachables { get; }
    }
}
