/*
 * Reports a change to a scene entry, carrying its entry, property and group IDs and the kind of
 * change.
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class SceneEntryChangedMessage : AbstractMessage
    {
        public enum EChangeType { UNKNOWN, ENTRY, DELAY, FADE, DELETED}

        public readonly string EntryID;
        public readonly string PropertyID;
        public readonly string GroupID;

        public readonly EChangeType Type = EChangeType.UNKNOWN;


        public SceneEntryChangedMessage(String entryID, String propID, String groupID, EChangeType type)
        {
            EntryID = entryID;
            PropertyID = propID;
            GroupID = groupID;
            Type = type;
        }

        public override string UniqueID
        {
            get 
            {
                // PropertyID and GroupID are left out, so e.g. "e1#FADE" is shared by every fade
                // change of that entry.
                return EntryID + "#" + Type;
            }
        }
    }
}
