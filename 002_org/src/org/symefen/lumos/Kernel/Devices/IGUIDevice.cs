using System.Collections.ObjectModel;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.DeviceProperties;
using org.symefen.lumos.Kernel.Naming;

namespace org.symefen.lumos.Kernel.Devices {
    public interface IGUIDevice : IGUIDeviceOrGroup, IParameterable<DeviceParameter> {
        string Type { get; }
        string Model { get; }
        string Mode { get; }
        string Vendor { get; }
        string Author { get; }
        bool Enabled { get; }

        bool Parked { get; }

        /// <summary>
        ///     Indicates if this device has created a temporary device because it has no REAL device for it, yet.
        /// </summary>
        bool IsWrappingDevice { get; }

        ReadOnlyCollection<DeviceConfig> DeviceConfigs { get; }

        /// <summary>
        /// Never empty, because IGUIDeviceBeam states that a device has at least one beam.
        /// </summary>
        ReadOnlyCollection<IGUIDeviceBeam> GUIBeams { get; }

        /// <summary>
        /// Sub-devices are themselves IGUIDevice, so they can carry their own beams and
        /// sub-devices.
        /// </summary>
        ReadOnlyCollection<IGUIDevice> GUISubDevices { get; }

        /// <summary>
        /// Indicates whether the device has been initialized.
        /// </summary>
        bool Initialized { get; }

        IGUIDevice GUIParentDevice { get; }

        bool IsSubDevice { get; }

    }
}
