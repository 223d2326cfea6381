/*
 * GUI view of one scene entry that ties a device group, a device property and a property value
 * together with fanned delay and fade times, plus an optional preset type.
 */
using System.Collections.Generic;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.DeviceProperties;
using org.symefen.lumos.Kernel.Naming;
using org.symefen.lumos.Kernel.PropertyValue;
using org.symefen.lumos.Kernel.Scene.Preset;
using LumosLIB.Kernel.Scene.Fanning;

namespace org.symefen.lumos.Kernel.Scene.Entry {
    public interface IGUISceneEntry : ILookupable {
        string ID { get; }
        IGUIDeviceGroup GUIDeviceGroup { get; }
        IGUIDeviceProperty GUIDeviceProperty { get; }
        IGUIPropertyValue GUIPropertyValue { get; }
        NumericFannedValue GUIDelay { get; set; }
        NumericFannedValue GUIFade { get; set; }
        EPresetType? GUIPresetType { get; }
        IReadOnlyDictionary<string, long> GUIDeviceDelay { get; }
        IReadOnlyDictionary<string, long> GUIDeviceFade { get; }

        /// <summary>
        /// Per-device delay and fade take a nullable long keyed by device ID; GUIDeviceDelay and
        /// GUIDeviceFade expose the stored values read-only.
        /// </summary>
        bool SetDeviceDelay(string deviceID, long? delay);
        bool SetDeviceFade(string deviceID, long? fade);
        ESceneEntryType Type { get; }
    }
}
