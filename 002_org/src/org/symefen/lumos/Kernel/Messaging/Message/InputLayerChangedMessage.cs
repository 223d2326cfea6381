/*
 * Reports that the input layer with the given InputID changed in the way its change type says, and
 * uses that ID's text as its UniqueID.
 */
using System;

using org.symefen.lumos.Kernel.Input;

namespace org.symefen.lumos.Kernel.Messaging.Message {
	[Serializable]
	public class InputLayerChangedMessage : AbstractChangedMessage {
		public readonly InputID ID;

		public InputLayerChangedMessage(InputID id, EChangeType type)
			: base(type) {
			ID = id;
		}

		public override String UniqueID {
			get { return ID.ToString(); }
		}
	}
}
