using System.Collections.ObjectModel;
using LumosLIB.Kernel.Devices;
using org.symefen.lumos.Kernel.Devices;

namespace org.symefen.lumos.Kernel.Project {
    /// <summary>
    /// This is the GUI view of devices. Blackout and Freeze are global output states and are not
    /// set per device.
    /// </summary>
    public interface IGUIDeviceManager {

        /// <summary>
        /// Sets or gets the current blackout state
        /// </summary>
        bool Blackout { get; set; }

        /// <summary>
        /// Sets or gets the current freeze state
        /// </summary>
        bool Freeze { get; set; }

        /// <summary>
        /// Returns all registered devices with the given type
        /// </summary>
        ReadOnlyCollection<IGUIDevice> GUIDevices { get; }

        /// <summary>
        /// Returns all registered device groups
        /// </summary>
        ReadOnlyCollection<IGUIDeviceGroup> GUIDeviceGroups { get; }

        /// <summary>
        /// Returns a list of all device metadata that is available in the system
        /// </summary>
        ReadOnlyCollection<DeviceMetadata> AvailableDevices { get; }

        /// <summary>
        /// Send the state to the fog control interface
        /// </summary>
        /// <param name="state"></param>
        void SetFogControlState(EFogControlState state);

        /// <summary>
        /// Send the state to the cool interface
        /// </summary>
        /// <param name="state"></param>
        void SetCoolControlState(bool state);

        /// <summary>
        /// Send the state to the heat interface
        /// </summary>
        /// <param name="state"></param>
        void SetHeatControlState(bool state);

        /// <summary>
        /// returns true if the device number is unique and not used in the system
        /// </summary>
        /// <param name="number"></param>
        /// <param name="excludedDevices"></param>
        /// <returns></returns>
        bool IsDeviceNumberUnique(uint number, params string[] excludedDevices);

        /// <summary>
        /// returns true if the group number is unique and not used in the system
        /// </summary>
        /// <param name="number"></param>
        /// <param name="excludedGroups"></param>
        /// <returns></returns>
        bool IsGroupNumberUnique(uint number, params string[] excludedGroups);
    }
}
