/*
 * Reports a device change for a sub-device, adding the parent device ID.
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class SubDeviceChangedMessage : DeviceChangedMessage
    {
        public readonly string ParentDeviceID;

        public SubDeviceChangedMessage(String deviceID, String parentDeviceID, EChangeType type)
            : base (deviceID, type)
        {
            ParentDeviceID = parentDeviceID;
        }

        public override String UniqueID
        {
            get
            {
                // Prefixing the parent gives e.g. parent "p" and device "d" added as "p#d#ADDED".
                return ParentDeviceID + "#" + base.UniqueID;
            }
        }
    }
}
