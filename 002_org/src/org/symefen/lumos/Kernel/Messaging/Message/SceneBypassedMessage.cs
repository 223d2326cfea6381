using System;
using org.symefen.lumos.Kernel.Scene;

namespace org.symefen.lumos.Kernel.Messaging.Message
{

    /// <summary>
    /// This message can be multicasted to bypass or unbypass scenes
    /// </summary>
    [Serializable]
    public class SceneBypassedMessage : AbstractMessage
    {

        /// <summary>
        /// Scenelist ID to identify the target scenelist.
        /// </summary>
        public readonly string SceneListID;

        /// <summary>
        /// Scene ID to identify the target scene.
        /// </summary>
        public readonly string SceneID;

        /// <summary>
        /// Scene index
        /// </summary>
        public readonly int SceneIndex;

        /// <summary>
        /// Bypass setting.
        /// </summary>
        public readonly ESceneBypassedType BypassedType;

        /// <summary>
        /// Constructor.
        /// 
        /// @param scenelistId
        ///            Scenelist ID to identify the target queue group.
        /// @param sceneId
        ///            		Scene ID to identify the target scene.
        /// @param sceneIndex
        ///            		Scene index.
        /// @param bypassedType bypassed type.
        /// </summary>
        public SceneBypassedMessage(string sceneListId, string sceneId, int sceneIndex, ESceneBypassedType bypassedType)
        {
            SceneListID = sceneListId;
            SceneID = sceneId;
            SceneIndex = sceneIndex;
            BypassedType = bypassedType;
        }

        public override string UniqueID
        {
            get
            {
                // SceneIndex is left out of the key, so the same scene in one list merges per
                // bypass type no matter which position it holds.
                return SceneListID + "#" + SceneID + "#" + BypassedType;
            }
        }
    }
}
