using System;

namespace org.symefen.lumos.Kernel.HAL
{
    /// <summary>
    /// Hardware-side description of a device property (IGUIDeviceProperty.HALMetadata).
    /// </summary>
    [Serializable]
    public class HALDevicePropertyMetadata
    {
    }
}
