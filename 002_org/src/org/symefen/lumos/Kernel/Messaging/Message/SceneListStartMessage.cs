/*
 * Signals that a scene list has started.
 */
using System;

// ReSharper disable once CheckNamespace
namespace org.symefen.lumos.Kernel.Messaging.Message
{
	[Serializable]
	public class SceneListStartMessage : AbstractMessage
	{
		public readonly string SceneListID;

		public SceneListStartMessage(string sceneListId)
		{
			SceneListID = sceneListId;
		}

		public override string UniqueID
		{
			// Repeated starts of the same list share this fixed-suffix ID.
			get { return SceneListID + "#" + "Start"; }
		}
	}
}
