using System;

namespace org.symefen.lumos.Kernel.Input
{
	/// <summary>
	/// Beschreibt eine eindeutige ID fuer alle Channels
	/// </summary>
	[Serializable]
	public struct InputChannelID : IEquatable<InputChannelID>
	{
		/// <summary>
		/// Der Eltern Layer
		/// </summary>
		public readonly InputID ParentLayer;
		/// <summary>
		/// Die ID des Channels
		/// </summary>
		public readonly String ChannelID;
		
		/// <summary>
		/// Erzeugt ein neues Channel ID Objekt
		/// </summary>
		/// <param name="parentLayer">Der Eltern Layer</param>
		/// <param name="channelId">Die ID des Channels</param>
        public InputChannelID(InputID parentLayer, String channelId) {
		    // Empty IDs are rejected too, both with ArgumentNullException. default(InputChannelID)
		    // bypasses this check.
		    if (string.IsNullOrEmpty(channelId))
		    {
                throw new ArgumentNullException("channelId");
		    }
            ParentLayer = parentLayer;
			this.ChannelID = channelId;
		}


		public override string ToString() {
            // Channel ID first, then the layer, joined by '#'.
            return ChannelID + "#" + ParentLayer.ToString();
		}

		public override bool Equals( object obj ) {
			return obj is InputChannelID && this.Equals( (InputChannelID) obj );
		}

		public override int GetHashCode() {
		    return ParentLayer.GetHashCode() ^ this.ChannelID.GetHashCode();
		}

		public bool Equals( InputChannelID other ) {
            // The string comparison is ordinal and case-sensitive, and the parent layer must match
            // as well.
            return this.ParentLayer.Equals(other.ParentLayer) && this.ChannelID.Equals(other.ChannelID);
		}

	}
}
