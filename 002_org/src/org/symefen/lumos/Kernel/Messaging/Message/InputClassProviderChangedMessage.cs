/*
 * Announces a change to an input class provider; unlike most sibling messages, it requires an
 * explicit change type.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class InputClassProviderChangedMessage : AbstractChangedMessage
	{
		public InputClassProviderChangedMessage(string providerID, EChangeType type) : base(type)
		{
			ProviderID = providerID;
		}

		public readonly string ProviderID;


		public override string UniqueID
		{
			get { return ProviderID + "#" + Type.ToString(); }
		}
	}
}
