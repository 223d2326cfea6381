/*
 * Announces a change to an input source; the change type is CHANGED unless one is given.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class InputSourceChangedMessage : AbstractChangedMessage
	{
		public InputSourceChangedMessage(string sourceId) : this(sourceId, EChangeType.CHANGED)
		{
		}

		public InputSourceChangedMessage(string sourceId, EChangeType type) : base(type)
		{
			SourceID = sourceId;
		}

		public readonly string SourceID;

		public override string UniqueID
		{
			// Unique for each pair of source and change type; for example, "S1" with CHANGED gives
			// "S1#CHANGED".
			get { return SourceID + "#" + Type.ToString(); }
		}
	}
}
