using System;
using org.symefen.lumos.Kernel.Scene;

namespace org.symefen.lumos.Kernel.SceneList
{
	/// <summary>
	/// Raised when a cue is skipped. Fields are readonly and set only in the constructor, so every
	/// handler sees the same values.
	/// </summary>
	[Serializable]
	public class SceneBypassedEventArgs : EventArgs
	{
		/// <summary>
		/// ScenelistID of the Scene
		/// </summary>
		public readonly string SceneListID;
		/// <summary>
		/// Scene ID of the Bypassed Scene
		/// </summary>
		public readonly string SceneID;
		/// <summary>
		/// Index of the Scene
		/// </summary>
		public readonly int SceneIndex;
		/// <summary>
		/// Type
		/// </summary>
		public readonly ESceneBypassedType BypassedType;


		public SceneBypassedEventArgs(string sceneListId, string sceneId, int sceneIndex, ESceneBypassedType bypassedType)
		{
			SceneListID = sceneListId;
			SceneID = sceneId;
			SceneIndex = sceneIndex;
			BypassedType = bypassedType;
		}
	}
}
