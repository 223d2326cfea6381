using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.DeviceProperties;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.Devices {
    public interface IGUIDeviceOrGroup : ILookupable {
        string ID { get; }
        /// <summary>
        /// Name can be set, but ID and Number are read-only here. Number is a uint and is never
        /// negative.
        /// </summary>
        string Name { get; set; }
        uint Number { get; }
        DeviceImage Image { get; }


        // collection of all "user" values for device and group
        ReadOnlyCollection<IGUIDeviceProperty> GUIProperties { get; }

        /// <summary>
        /// List of Procedures
        /// </summary>
        ReadOnlyCollection<ProcedureMetadata> Procedures { get; }
    }
}
