/*
 * Reports that the link between an input channel and a listener changed, carrying both ends of the
 * link.
 */
using System;
using org.symefen.lumos.Kernel.Input;

namespace org.symefen.lumos.Kernel.Messaging.Message {
    [Serializable]
    public class InputLinkChangedMessage : AbstractChangedMessage {
        public readonly InputChannelID ID;
        public readonly InputListenerMetadataID Listener;

        public InputLinkChangedMessage(InputChannelID id, InputListenerMetadataID listener, EChangeType type)
            : base(type) {
            ID = id;
            Listener = listener;
        }

        public override String UniqueID {
            // Joining both IDs with "#" gives each channel-listener pair its own key.
            get { return ID.ToString() + "#" + Listener.ToString(); }
        }
    }
}
