/*
 * Announces a change to a bank inside a MIDI layer, either as a change type or as a single
 * property change.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class MIDIBankChangedMessage : MIDILayerChangedMessage
	{
		public readonly string MIDIBankID;

		public MIDIBankChangedMessage(string midiLayerId, string midiBankId, EChangeType changeType) : base(midiLayerId, changeType)
		{
			MIDIBankID = midiBankId;
		}

		public MIDIBankChangedMessage(string midiLayerId, string midiBankId, string propertyName, object newValue) : base(midiLayerId,
			propertyName, newValue)
		{
			MIDIBankID = midiBankId;
		}

		public override string UniqueID
		{
			// Puts the bank ID in front of the layer message's ID, so messages for different banks
			// on the same layer stay distinct.
			get { return MIDIBankID + "#" + base.UniqueID; }
		}
	}
}
