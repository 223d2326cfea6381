using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.DeviceProperties.SubProperties;
using org.symefen.lumos.Kernel.HAL;
using org.symefen.lumos.Kernel.Naming;
using org.symefen.lumos.Kernel.PropertyType;
using org.symefen.lumos.Kernel.PropertyValue;
using System.Linq;

namespace org.symefen.lumos.Kernel.DeviceProperties {
    /// <summary>
    /// Adds value state to IGUIDevicePropertyBase. Sub-properties implement only the base
    /// interface, not this one.
    /// </summary>
    public interface IGUIDeviceProperty : IGUIDevicePropertyBase {

        /// <summary>
        ///     this is the currently set property value. this is unmerged!
        /// </summary>
        IGUIPropertyValue CurrentGUIValue { get; }

        /// <summary>
        /// This is the merged counterpart to the unmerged CurrentGUIValue above.
        /// </summary>
        IGUIPropertyType MergedGUIPropertyType { get; }

        // returns the current output value from HAL or null if none
        object CurrentOutputValue { get; }
        bool IsGlobal { get; }

        HALDevicePropertyMetadata HALMetadata { get; }
    }
}
