using System;

namespace org.symefen.lumos.Kernel.Messaging.Message
{

    /// <summary>
    /// This message can be multicasted to tell queue-groups to change their playing scenes.
    /// </summary>
    [Serializable]
    public class SceneChangedMessage : AbstractMessage
    {

        /// <summary>
        /// Scenelist ID to identify the target queue group.
        /// </summary>
        public readonly string SceneListID;

        /// <summary>
        /// Currently playing scene index.
        /// </summary>
        public readonly int CurrentIndex;

        /// <summary>
        /// Next scene index.
        /// </summary>
        public readonly int NextIndex;

        /// <summary>
        /// Fade time.
        /// </summary>
        public readonly long FadeTime;

        /// <summary>
        /// Delay time.
        /// </summary>
        public readonly long DelayTime;

        /// <summary>
        /// Duration.
        /// </summary>
        public readonly long Duration;

        /// <summary>
        /// Constructor.
        /// 
        /// @param scenelistId
        ///            		Scenelist ID to identify the target queue group.
        /// @param currentIndex
        ///            		current scene index.
        /// @param nextIndex
        ///            		next scene index.
        /// @param fadeTime
        ///            		fade time.
        /// @param delayTime
        ///            		delay time.
        /// @param duration
        ///            		duration.
        /// </summary>
        public SceneChangedMessage(string sceneListId, int currentIndex, int nextIndex, long fadeTime, long delayTime, long duration)
        {
            // Times are stored as given; this class neither checks nor converts their units.
            SceneListID = sceneListId;
            CurrentIndex = currentIndex;
            NextIndex = nextIndex;
            FadeTime = fadeTime;
            DelayTime = delayTime;
            Duration = duration;
        }

        public override string UniqueID
        {
            get
            {
                // The key is built from the list and the two indexes only. A later message with
                // the same transition replaces an earlier one even when its fade, delay or
                // duration differ.
                return SceneListID + "#" + CurrentIndex + "#" + NextIndex;
            }
        }
    }
}
