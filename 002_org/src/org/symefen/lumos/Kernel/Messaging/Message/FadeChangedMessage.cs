/*
 * Reports fade progress for one scene of a scene list. The private constructor fixes the scene
 * list ID and index. Each public constructor fills one kind of payload: a percentage with
 * remaining times, a wait time in ms with a percentage, or free text. FadeValueFormated checks
 * them in that order and formats the first one present. Type is set after construction, and
 * UniqueID depends only on list and index.
 */
using System;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Time;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class FadeChangedMessage : AbstractMessage
    {   
        /// <summary>
        /// Time converter.
        /// </summary>
        private static readonly TimeConverter TC = new TimeConverter();

        public readonly long? FadeTimeLeft;

        public readonly long? DelayTimeLeft;

        public readonly long? SceneDurationLeft;

        /// <summary>
        /// Only the percentage constructor gives this a value, so HasValue tells FadeValueFormated
        /// which payload to show.
        /// </summary>
        public readonly double? FadePercent = null;

        public readonly double? PercentToWait = null;
        /// <summary>
        /// Only the wait constructor sets this, and it is read only through FadeValueFormated.
        /// </summary>
        private readonly long? msToWait = null;
        /// <summary>
        /// Only the text constructor changes this. If that constructor is passed null,
        /// FadeValueFormated returns null.
        /// </summary>
        private readonly String fadeText = "";

        public readonly string SceneListID;

        /// <summary>
        /// Scene index.
        /// </summary>
        public readonly int SceneIndex;

        /// <summary>
        /// Constructor.
        /// 
        /// @param sceneListID Scenelist ID to identify the target queue group.
        /// @param sceneIndex Scene index.
        /// </summary>
        private FadeChangedMessage(string sceneListID, int sceneIndex)
        {
            SceneListID = sceneListID;
            SceneIndex = sceneIndex;
        }

        /// <summary>
        /// The three remaining times are nullable and stored as given. FadePercent, by contrast,
        /// always gets a value here.
        /// </summary>
        public FadeChangedMessage(double fadePercent, long? fadeTimeLeft, long? delayTimeLeft, long? sceneDurationLeft, string sceneListID, int sceneIndex)
            :this(sceneListID, sceneIndex)
        {
            FadePercent = fadePercent;
            FadeTimeLeft = fadeTimeLeft;
            DelayTimeLeft = delayTimeLeft;
            SceneDurationLeft = sceneDurationLeft;
            SceneListID = sceneListID;
            SceneIndex = sceneIndex;
        }

        /// <summary>
        /// PercentToWait is stored but not used by FadeValueFormated, which formats msToWait
        /// instead.
        /// </summary>
        public FadeChangedMessage(long msToWait, double percentToWait, string sceneListID, int sceneIndex)
            :this(sceneListID, sceneIndex)
        {
            this.msToWait = msToWait;
            this.PercentToWait = percentToWait;
        }

        public FadeChangedMessage(String fadeText, string sceneListID, int sceneIndex)
            : this(sceneListID, sceneIndex)
        {
            this.fadeText = fadeText;
        }

        /// <summary>
        /// Specify the type of the change.
        /// </summary>
        public EFadeChangeType Type { get; set; }

        public string FadeValueFormated
        {
            get 
            {
                // The percentage takes priority: a message built with it never shows wait time or
                // text.
                if (FadePercent.HasValue) return FadePercent.Value.FormatPercentage();
                // Uses the converter's "short" time format for the millisecond value.
                if (msToWait.HasValue) return TC.FormatTime(msToWait.Value, "short");
                return fadeText;
            }
        }

        /// <summary>
        /// Returns something like: sceneListID + "#" + sceneIndex
        /// </summary>
        public override string UniqueID
        {
            get
            {
                // For example, list "L1" and index 3 give "L1#3". Messages with different payloads
                // or Types for the same scene share this ID.
                return SceneListID + "#" + SceneIndex;
            }
        }
    }
}
