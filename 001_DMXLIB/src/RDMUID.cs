using System;

namespace DMXLIB
{
    /// <summary>
    /// RDM unique ID: a 16-bit manufacturer ID and a 32-bit device ID, written "02B0:DC123456".
    /// </summary>
    [Serializable]
    public struct RDMUID
    {
        public readonly ushort ManufacturerID;
        public readonly uint DeviceID;

        public RDMUID(ushort manufacturerId, uint deviceId)
        {
            ManufacturerID = manufacturerId;
            DeviceID = deviceId;
        }

        public override string ToString()
        {
            return string.Format("{0:X4}:{1:X8}", ManufacturerID, DeviceID);
        }
    }
}
