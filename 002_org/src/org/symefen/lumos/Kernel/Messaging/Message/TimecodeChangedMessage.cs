/*
 * Announces a change to a timecode; the change type is CHANGED unless one is given.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class TimecodeChangedMessage : AbstractChangedMessage
	{
		public TimecodeChangedMessage(string timecodeId) : this(timecodeId, EChangeType.CHANGED)
		{
		}

		public TimecodeChangedMessage(string timecodeId, EChangeType type) : base(type)
		{
			TimecodeID = timecodeId;
		}

		public readonly string TimecodeID;

		public override string UniqueID
		{
			// Unique for each pair of timecode and change type; for example, "T1" with CHANGED
			// gives "T1#CHANGED".
			get { return TimecodeID + "#" + Type.ToString(); }
		}
	}
}
