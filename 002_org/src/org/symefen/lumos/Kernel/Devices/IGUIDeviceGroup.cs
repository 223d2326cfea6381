using System.Collections.ObjectModel;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.Devices {
    //  a group is also an device with a number, image, adress...
    //  but the "addresses" are the collection of its devices
    public interface IGUIDeviceGroup : IGUIDeviceOrGroup, IParameterable<GroupParameter> {

        // indicates if this is a temporary group
        bool Temporary { get; }
        bool GroupMaster { get; }

        ReadOnlyCollection<IGUIDevice> GUIDevices { get; }

        ReadOnlyCollection<IGUIDevice> GUIDevicesWithoutSubgroups { get; }

        ReadOnlyCollection<IGUIDeviceGroup> GUIGroups { get; }

        /// <summary>
        /// Both kinds share IGUIDeviceOrGroup, so this one list can hold member devices and groups
        /// together.
        /// </summary>
        ReadOnlyCollection<IGUIDeviceOrGroup> GUIDevicesAndGroups { get; }
    }
}
