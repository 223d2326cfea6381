using System;

namespace org.symefen.lumos.Kernel.Messaging.Message
{

    /// <summary>
    /// This message can be multicasted to tell the executing ScenelistManager(s) to stop a scenelist
    /// execution.
    /// </summary>
    [Serializable]
    public class SceneListStopMessage : AbstractMessage
    {

        /// <summary>
        /// Scenelist ID to identify the target queue group.
        /// </summary>
        public readonly string SceneListID;

        /// <summary>
        /// If true, reset Scenelist
        /// </summary>
        public readonly bool Reset;

        /// <summary>
        /// Constructor.
        /// 
        /// @param scenelistId
        ///            		Scenelist ID to identify the target queue group.
        /// @param reset
        ///            		if true, resets the progress.
        /// </summary>
        public SceneListStopMessage(string sceneListId, bool reset)
        {
            SceneListID = sceneListId;
            Reset = reset;
        }

        public override string UniqueID
        {
            get
            {
                // The Reset flag is left out of the key, so a stop with reset and one without, for
                // the same scene list, merge into a single message.
                return SceneListID + "#" + "Stop";
            }
        }
    }
}
