using System;

namespace org.symefen.lumos.Kernel.Devices
{
    /// <summary>
    /// One configuration entry of a device (IGUIDevice.DeviceConfigs), shaped like TrackConfig.
    /// </summary>
    [Serializable]
    public struct DeviceConfig
    {
        public readonly String Name;
        public readonly String Value;

        public DeviceConfig(String name, String value)
        {
            Name = name;
            Value = value;
        }
    }
}
