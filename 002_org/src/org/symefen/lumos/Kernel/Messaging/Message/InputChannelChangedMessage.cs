/*
 * Serializable message announcing a new value for an input channel. It can be restricted to named
 * sessions and flagged as a learn event. Its UniqueID is the channel ID's string form.
 */
using org.symefen.lumos.Kernel.Input;
using org.symefen.lumos.Kernel.Messaging;
using System;

namespace org.symefen.lumos.Kernel.Messaging.Message {
	[Serializable]
	public class InputChannelChangedMessage : AbstractMessage
	{
        public readonly InputChannelID ID;
		/// <summary>
		/// Der neue Wert des Inputs
		/// </summary>
		public readonly Object NewValue;

		public InputChannelChangedMessage( InputChannelID id, Object newValue, params String[] destSessions ) {
			ID = id;
			NewValue = newValue;
			// Without session names the transport type keeps the base default; with names, each
			// one is added and the type becomes INCLUDE.
			if( destSessions != null && destSessions.Length > 0 ) {
				foreach( var i in destSessions ) {
					this.AddSessionNames( i );
				}
				this.TransportType = EMessageTransportType.INCLUDE;
			}
		}

        public InputChannelChangedMessage(InputChannelID id, Object newValue, bool learn, params String[] destSessions) : this(id, newValue, destSessions)
        {
            // Assigned after the chained constructor has run; the other constructor leaves Learn
            // false.
            Learn = learn;
        }

		public readonly bool Learn;

		public override string UniqueID {
			get {
                return ID.ToString();
			}
		}
	}
}
