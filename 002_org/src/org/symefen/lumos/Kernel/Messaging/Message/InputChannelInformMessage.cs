/*
 * Message announcing that an input channel was registered or unregistered, added for the session
 * of the channel's parent layer.
 */
using org.symefen.lumos.Kernel.Input;
using System;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class InputChannelInformMessage : AbstractMessage
    {
        public readonly InputChannelID ID;
        public readonly bool Register;

        public InputChannelInformMessage(InputChannelID layerChannelId, bool register)
        {
            ID = layerChannelId;
            Register = register;
            // This reads ParentLayer, so the channel ID must carry a parent layer.
            AddSessionNames(layerChannelId.ParentLayer.SessionName);
            TransportType = EMessageTransportType.INCLUDE;
        }

        public override string UniqueID
        {
            get
            {
                // Register is part of the key, so a register and an unregister for the same
                // channel stay distinct.
                return ID + "#" + Register;
            }
        }
    }
}
