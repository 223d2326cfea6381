using System;

namespace org.symefen.lumos.Kernel.Devices
{
    /// <summary>
    /// Describes a procedure a device or group offers (IGUIDeviceOrGroup.Procedures).
    /// </summary>
    [Serializable]
    public class ProcedureMetadata
    {
    }
}
