/*
 * Defines serializable messages about macro board profile changes. One covers a whole profile
 * changing, one a single named value at a button position, and one a board switching its selected
 * profile. Each builds a UniqueID by joining its identifying fields and change type with #
 * separators, so two messages with equal fields give the same key.
 */
using System;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    // ---------------------------------- CLASS/OBJECT RELATED - VALUE CHANGED ----------------------------------// 

    [Serializable]
    public class MacroBoardProfileChangedMessage : AbstractChangedMessage
    {
        public readonly string ProfileID;

        /// <summary>
        /// Sets the change type to CHANGED; the other constructor accepts any EChangeType.
        /// </summary>
        public MacroBoardProfileChangedMessage(string profileId)
            : this(profileId, EChangeType.CHANGED)
        {
        }

        public MacroBoardProfileChangedMessage(string profileId, EChangeType type)
            : base(type)
        {
            ProfileID = profileId;
        }

        #region overrides of AbstractChangedMessage

        /// <summary>
        /// For profile abc with type CHANGED this gives abc#CHANGED.
        /// </summary>
        public override string UniqueID => ProfileID + "#" + Type.ToString();

        #endregion
    }

    [Serializable]
    public class MacroBoardProfileValueChangedMessage : AbstractChangedMessage
    {
        public readonly string ProfileID;
        public readonly string Name;
        public readonly object NewValue;
        public readonly uint X;
        public readonly uint Y;

        public MacroBoardProfileValueChangedMessage(string profileID, string name, uint x, uint y, object newValue)
            :base(EChangeType.CHANGED)
        {
            ProfileID = profileID;
            Name = name;
            NewValue = newValue;
            X = x;
            Y = y;
        }

        #region overrides of AbstractChangedMessage

        /// <summary>
        /// NewValue is not part of the key, so two changes to the same value name and button share
        /// one key, for example abc#Image#2#1#CHANGED.
        /// </summary>
        public override string UniqueID => $"{ProfileID}#{Name}#{X}#{Y}#{Type.ToString()}";

        #endregion
    }

    [Serializable]
    public class MacroBoardSelectedProfileChangedMessage : AbstractChangedMessage
    {
        public readonly string BoardID;
        public readonly string ProfileID;

        public MacroBoardSelectedProfileChangedMessage(string boardId, string profileId)
            :base(EChangeType.CHANGED)
        {
            BoardID = boardId;
            ProfileID = profileId;
        }

        #region overrides of AbstractChangedMessage

        /// <summary>
        /// Includes both the board and the profile, so the same profile chosen on two boards gives
        /// two different keys.
        /// </summary>
        public override string UniqueID => BoardID + "#" + ProfileID + "#"  + Type.ToString();

        #endregion
    }
}
