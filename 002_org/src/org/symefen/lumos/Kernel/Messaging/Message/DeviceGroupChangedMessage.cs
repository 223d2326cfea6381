/*
 * Reports a device group being added, removed or changed. UniqueID joins the group ID and the enum
 * name with '#', e.g. "g1#ADDED".
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class DeviceGroupChangedMessage : AbstractChangedMessage
    {
        public readonly String DeviceGroupID;

        public DeviceGroupChangedMessage(String groupID, EChangeType type)
            : base (type)
        {
            DeviceGroupID = groupID;
        }

        public override string UniqueID
        {
            get
            {
                return DeviceGroupID + "#" +Type;
            }
        }
    }
}
