/*
 * Announces which executor page a single session has selected, and is delivered only to that
 * session.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class SelectedExecutorPageChangeMessage : AbstractChangedMessage
	{
		public readonly string SessionName;
		public readonly string ExecutorPageID;

		public SelectedExecutorPageChangeMessage(string sessionName, string executorPageId, EChangeType changeType) : base(changeType)
		{
			SessionName = sessionName;
			ExecutorPageID = executorPageId;
			TransportType = EMessageTransportType.INCLUDE;
			AddSessionNames(new []{ sessionName });
		}

		public override string UniqueID
		{
			// Only the session name is used, so every such message for one session shares an ID,
			// whatever the page or the change type.
			get { return SessionName; }
		}
	}

}
