/*
 * Shared GUI contract for device properties and their sub-properties. It covers naming, the
 * EPropertyType, links to the owning beam and device, the list of sub-properties, and a search by
 * ID. It is also lookupable and carries DevicePropertyParameter values.
 */
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.DeviceProperties.SubProperties;
using org.symefen.lumos.Kernel.Naming;
using org.symefen.lumos.Kernel.PropertyType;
using org.symefen.lumos.Kernel.PropertyValue;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.DeviceProperties {
    public interface IGUIDevicePropertyBase : ILookupable, IParameterable<DevicePropertyParameter> {
        string Name { get; }
        string DisplayName { get; }
        string ID { get; }              // ID is DeviceId:PropertyName
        EPropertyType PropertyType { get; }

        IGUIDeviceBeam ParentGUIBeam { get; }
        IGUIDevice ParentGUIDevice { get; }

        ReadOnlyCollection<IGUIDeviceSubProperty> GUISubProperties { get; }
        IGUIDevicePropertyBase FindDeviceProperty(string id);
    }

}
