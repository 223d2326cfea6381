/*
 * Serializable message carrying a new feedback value for one input listener, which it identifies
 * by its InputListenerMetadataID.
 */
using System;
using org.symefen.lumos.Kernel.Input;
using org.symefen.lumos.Kernel.Messaging;
using org.symefen.lumos.Kernel.Messaging.Message;


namespace org.symefen.lumos.Kernel.Messaging.Message {
	[Serializable]
	public class InputListenerFeedbackChangedMessage : AbstractMessage
	{
		public readonly InputListenerMetadataID ListenerMetadataID;
		public readonly Object NewValue;

		public InputListenerFeedbackChangedMessage( InputListenerMetadataID listenerMetadataId, Object newValue )
		{
            ListenerMetadataID = listenerMetadataId;
            NewValue = newValue;
		}

		public override string UniqueID {
			get {
                // The listener ID's string form, so messages for the same listener share one
                // UniqueID.
                return ListenerMetadataID.ToString();
			}
		}
	}
}
