/*
 * Reports a change to a scene list, optionally naming the affected scene by index, source index
 * and ID. The constructors chain from five arguments to two to one.
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class ScenelistChangedMessage : AbstractMessage
    {
        public enum EChangeType { SCENE_ADDED, SCENE_REMOVED, SCENE_MOVED, ADDED, REMOVED, REMOVING, CHANGED }

        public readonly string ScenelistID;
        public readonly string SceneID;

        /// <summary>
        /// Initializers run before any constructor body, so a bare list ID gives type CHANGED,
        /// index -1, no source index and a null scene ID.
        /// </summary>
        public readonly EChangeType Type = EChangeType.CHANGED;

        public readonly int SceneIndex = -1;
        /// <summary>
        /// Non-null only when the five-argument constructor is given one, e.g. for a scene that
        /// moved.
        /// </summary>
        public readonly int? SourceSceneIndex = null;

        public ScenelistChangedMessage(String listID) 
        {
            ScenelistID = listID;
        }

        public ScenelistChangedMessage(String listID, EChangeType type, int sceneIndex, int? sourceIndex, String sceneID)
            : this(listID, type) 
        {
            SceneIndex = sceneIndex;
            SourceSceneIndex = sourceIndex;
            SceneID = sceneID;
        }

        public ScenelistChangedMessage(String listID, EChangeType type) : this(listID) 
        {
            Type = type;
        }

        public override string UniqueID
        {
            get
            {
                // A null SceneID concatenates as empty, e.g. list "L" alone gives "L#CHANGED#-1#".
                return ScenelistID + "#" + Type + "#" + SceneIndex + "#" + SceneID;
            }
        }
    }
}
