/*
 * Announces a change to a master and records which kind of master it is.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class MasterChangedMessage : AbstractChangedMessage
	{
		public readonly string MasterID;
		public readonly EMasterChangeType MasterType;

		public enum EMasterChangeType
		{
			UNKNOWN,
			GRAND,
			GROUP,
			DEVICE,
			SPEED,
			PARAMETER
		}

		public MasterChangedMessage(string masterID, EMasterChangeType masterType, EChangeType type = EChangeType.CHANGED) : base(type)
		{
			MasterID = masterID;
			MasterType = masterType;
		}

		public override string UniqueID
		{
			get
			{
				// MasterType is not part of the ID, so masters with the same ID but of different
				// kinds share it.
				return MasterID + "#" + Type.ToString();
			}
		}
	}
}
