using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.DeviceProperties;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.Devices {

    /// <summary>
    ///     Logical GUIDevice Beam describing beam number and name and state values
    ///     a Device has at least 1 Beam
    /// </summary>
    public interface IGUIDeviceBeam : ILookupable {

        string Name { get; set; }
        /// <summary>
        /// ID is read-only while Name has a setter, so renaming a beam keeps its ID.
        /// </summary>
        string ID { get; }

        //  the number of this beam within the device. NOT the physical beam number
        uint BeamNumber { get; }

        //  flat list of all properties of this beam
        ReadOnlyCollection<IGUIDeviceProperty> GUIProperties { get; }
    }
}
