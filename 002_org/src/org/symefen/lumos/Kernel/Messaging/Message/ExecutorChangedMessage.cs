/*
 * Announces a change to an executor; the change type is CHANGED unless one is given.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class ExecutorChangedMessage : AbstractChangedMessage
	{
		public ExecutorChangedMessage(string executorId) : this(executorId, EChangeType.CHANGED)
		{
		}

		public ExecutorChangedMessage(string executorId, EChangeType type) : base(type)
		{
			ExecutorID = executorId;
		}


		public readonly string ExecutorID;

		public override string UniqueID
		{
			// Unique for each pair of executor and change type; for example, "E1" with CHANGED
			// gives "E1#CHANGED".
			get { return ExecutorID + "#" + Type.ToString(); }
		}
	}
}
