using System;

namespace org.symefen.lumos.Kernel.Devices
{
    /// <summary>
    /// The image shown for a device or group (IGUIDeviceOrGroup.Image).
    /// </summary>
    [Serializable]
    public class DeviceImage
    {
    }
}
