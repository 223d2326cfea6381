/*
 * Announces a change to an executor page; the change type is CHANGED unless one is given.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class ExecutorPageChangedMessage : AbstractChangedMessage
	{
		public ExecutorPageChangedMessage(string executorPageId) : this(executorPageId, EChangeType.CHANGED)
		{
		}

		public ExecutorPageChangedMessage(string executorPageId, EChangeType type) : base(type)
		{
			ExecutorPageID = executorPageId;
		}


		public readonly string ExecutorPageID;

		public override string UniqueID
		{
			// Unique for each pair of page and change type; for example, "P1" with CHANGED gives
			// "P1#CHANGED".
			get { return ExecutorPageID + "#" + Type.ToString(); }
		}
	}
}
