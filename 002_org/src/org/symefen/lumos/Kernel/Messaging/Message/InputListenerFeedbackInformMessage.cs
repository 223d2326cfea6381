/*
 * Reports listener feedback for a channel, tagged with a change type and keyed by both IDs.
 */
using System;
using org.symefen.lumos.Kernel.Input;

namespace org.symefen.lumos.Kernel.Messaging.Message {
    [Serializable]
    public class InputListenerFeedbackInformMessage : AbstractChangedMessage {
        public readonly InputListenerMetadataID ListenerMetadataID;
        public readonly InputChannelID InputChannelID;

        public InputListenerFeedbackInformMessage(InputListenerMetadataID metaId, InputChannelID channelId,
                                                    EChangeType type)
            : base(type) {
            ListenerMetadataID = metaId;
            InputChannelID = channelId;
        }

        public override String UniqueID {
            // Concatenation calls ToString on each ID implicitly; the listener comes first here,
            // the reverse of the order in InputLinkChangedMessage's key.
            get { return ListenerMetadataID + "#" + InputChannelID; }
        }
    }
}
