/*
 * Reports a change to an entry container, optionally naming the affected entries by index and ID.
 * The constructors chain from four arguments to two to one, and each step sets its own fields.
 * UniqueID combines the container ID, the change type and the imploded entry IDs.
 */
using System;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Messaging.Message
{

    [Serializable]
    public class EntryContainerChangedMessage : AbstractMessage
    {
        /// <summary>
        /// ID of a IListEntryContainer.
        /// </summary>
        public readonly string ContainerID;

        /// <summary>
        /// Indexes of changed items if any.
        /// </summary>
        public readonly int[] EntryIndexes;

        /// <summary>
        /// IDs of changed items if any.
        /// </summary>
        public readonly string[] EntryIDs;

        /// <summary>
        /// This enum is separate from AbstractChangedMessage's. ENTRY_ADDED and ENTRY_REMOVED
        /// describe entries inside the container, while ADDED and REMOVED describe the container
        /// itself.
        /// </summary>
        public enum EChangeType { ENTRY_ADDED, ENTRY_REMOVED, ADDED, REMOVED, CHANGED }

        /// <summary>
        /// The initializer runs before any constructor body, so the single-argument constructor
        /// leaves the type as CHANGED. The two-argument constructor overwrites it.
        /// </summary>
        public readonly EChangeType Type = EChangeType.CHANGED;

        public EntryContainerChangedMessage(string containerID) 
        {
            ContainerID = containerID;
        }

        /// <summary>
        /// Only this constructor sets EntryIndexes and EntryIDs. With the other constructors both
        /// stay null.
        /// </summary>
        public EntryContainerChangedMessage(string containerID, EChangeType type, int[] entryIndexes, string[] entryIDs)
            : this(containerID, type) 
        {
            EntryIndexes = entryIndexes;
            EntryIDs = entryIDs;
        }

        public EntryContainerChangedMessage(string containerID, EChangeType type)
            : this(containerID)
        {
            Type = type;
        }

        public override string UniqueID
        {
            get
            {
                return ContainerID + "#" + Type + "#" + LumosTools.Implode(EntryIDs, "#");
            }
        }
    }
}
