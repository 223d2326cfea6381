/*
 * Base for added, removed and changed messages. Each subclass passes an EChangeType to the
 * constructor, which fixes it in the read-only Type field.
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public abstract class AbstractChangedMessage : AbstractMessage
    {
        /// <summary>
        /// Type of the change.
        /// </summary>
        public readonly EChangeType Type;

        public enum EChangeType { ADDED, REMOVED, CHANGED };

        protected AbstractChangedMessage(EChangeType type)
        {
            Type = type;
        }
    }
}
