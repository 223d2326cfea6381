/*
 * Tells one session that its selected device group changed.
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class SelectedDeviceGroupChangeMessage : AbstractChangedMessage
    {
        public readonly string SessionName;

        public readonly string DeviceGroupID;

        public SelectedDeviceGroupChangeMessage(string sessionName, string groupID, EChangeType changeType)
            : base(changeType)
        {
            SessionName = sessionName;
            DeviceGroupID = groupID;
            // INCLUDE transport with the session name added limits delivery according to how that
            // transport reads session names.
            TransportType = EMessageTransportType.INCLUDE;
            AddSessionNames(sessionName);
        }

        public override string UniqueID
        {
            get
            {
                // The ID is only the session name, so messages for the same session share a key
                // whatever group or change they carry.
                return SessionName;
            }
        }
    }
}
