using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class BankChangedMessage : AbstractChangedMessage
	{
		public BankChangedMessage(string sourceId) : this(sourceId, EChangeType.CHANGED)
		{
		}

		public BankChangedMessage(string sourceId, EChangeType type) : base(type)
		{
			BankID = sourceId;
		}

		public readonly string BankID;

		public override string UniqueID
		{
			// The key combines the bank and the change type, so changes to different banks do not
			// share an ID.
			get { return BankID + "#" + Type.ToString(); }
		}
	}
}
