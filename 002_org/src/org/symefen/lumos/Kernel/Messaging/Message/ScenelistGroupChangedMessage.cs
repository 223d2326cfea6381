/*
 * Announces a change to a scene list group or to the membership of a scene list in it.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class ScenelistGroupChangedMessage : AbstractMessage
	{
		/// <summary>
		/// Inside this class, the name EChangeType refers to this nested enum and not to the one
		/// the sibling messages use.
		/// </summary>
		public enum EChangeType
		{
			SCENELIST_ADDED,
			SCENELIST_REMOVED,
			SCENELIST_MOVED,
			ADDED,
			REMOVED,
			CHANGED
		}

		public readonly EChangeType Type = EChangeType.CHANGED;

		public readonly string ScenelistID;
		public readonly string ScenelistGroupID;

		public ScenelistGroupChangedMessage(string groupID)
		{
			ScenelistGroupID = groupID;
		}

		public ScenelistGroupChangedMessage(string groupID, EChangeType type, string scenelistID) : this(groupID, type)
		{
			ScenelistID = scenelistID;
		}

		public ScenelistGroupChangedMessage(string groupID, EChangeType type) : this(groupID)
		{
			Type = type;
		}

		public override string UniqueID
		{
			// For changes at group level ScenelistID is null and concatenates as empty, giving for
			// example "G1#CHANGED#".
			get { return ScenelistGroupID + "#" + Type.ToString() + "#" + ScenelistID; }
		}
	}
}
