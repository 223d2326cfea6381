/*
 * Announces a change to a bank; the one-argument form reports CHANGED.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class BankChangedMessage : AbstractChangedMessage
	{
		public BankChangedMessage(string bankId) : this(bankId, EChangeType.CHANGED)
		{
		}

		public BankChangedMessage(string bankId, EChangeType type) : base(type)
		{
			BankID = bankId;
		}

		public readonly string BankID;

		public override string UniqueID
		{
			// Combines the ID and the change type; for example, "B1" with CHANGED gives
			// "B1#CHANGED".
			get { return BankID + "#" + Type.ToString(); }
		}
	}
}
