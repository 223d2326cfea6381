/*
 * Announces a change to an item list and requires an explicit change type.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class ItemListChangedMessage : AbstractChangedMessage
	{
		public readonly string ItemListID;

		public ItemListChangedMessage(string id, EChangeType type) : base(type)
		{
			ItemListID = id;
		}

		public override string UniqueID
		{
			// Joins the list ID and the change type with "#".
			get { return ItemListID + "#" + Type.ToString(); }
		}
	}
}
