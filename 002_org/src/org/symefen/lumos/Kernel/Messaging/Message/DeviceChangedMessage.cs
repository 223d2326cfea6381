/*
 * Reports a device being added, removed or changed. UniqueID joins the device ID and the enum name
 * with '#', e.g. "d1#REMOVED".
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class DeviceChangedMessage : AbstractChangedMessage
    {
        public readonly string DeviceID;

        public DeviceChangedMessage(String deviceID, EChangeType type)
            : base(type)
        {
            DeviceID = deviceID;
        }

        public override String UniqueID
        {
            get
            {
                return DeviceID + "#" + Type;
            }
        }
    }
}
