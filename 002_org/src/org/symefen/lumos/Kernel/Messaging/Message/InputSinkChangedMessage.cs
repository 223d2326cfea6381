/*
 * Announces a change of value on an input sink and can be limited to particular sessions.
 */
using System;
using LumosLIB.Tools;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class InputSinkChangedMessage : AbstractChangedMessage
	{
		public object Value;

		public InputSinkChangedMessage(string sinkId, object value, params string[] sessionNames) : this(sinkId, EChangeType.CHANGED)
		{
			Value = value;
			// If session names are given, only those sessions receive the message; otherwise the
			// transport stays at the base default. Value is not part of UniqueID.
			if (sessionNames.NotEmpty())
			{
				AddSessionNames(sessionNames);
				TransportType = EMessageTransportType.INCLUDE;
			}
		}

		public InputSinkChangedMessage(string sinkId, EChangeType type) : base(type)
		{
			SinkID = sinkId;
		}

		public readonly string SinkID;

		public override string UniqueID
		{
			get { return SinkID + "#" + Type.ToString(); }
		}
	}
}
