/*
 * Announces a change to a track; the change type is CHANGED unless one is given.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class TrackChangedMessage : AbstractChangedMessage
	{
		public TrackChangedMessage(string trackId) : this(trackId, EChangeType.CHANGED)
		{
		}

		public TrackChangedMessage(string trackId, EChangeType type) : base(type)
		{
			TrackID = trackId;
		}

		public readonly string TrackID;

		public override string UniqueID
		{
			// Unique for each pair of track and change type.
			get { return TrackID + "#" + Type.ToString(); }
		}
	}
}
