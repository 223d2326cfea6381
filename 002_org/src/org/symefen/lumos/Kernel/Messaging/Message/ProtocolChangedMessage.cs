/*
 * Reports a protocol being added, removed or changed. It optionally carries the changed property's
 * name and new value.
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class ProtocolChangedMessage : AbstractChangedMessage
    {

        public readonly String ID;

        public readonly String PropertyName;

        public readonly Object NewValue;

        /// <summary>
        /// A property change always uses CHANGED as its type.
        /// </summary>
        public ProtocolChangedMessage(String id, String propertyName, Object newValue) : base(EChangeType.CHANGED)
        {
            ID = id;
            PropertyName = propertyName;
            NewValue = newValue;
        }

        public ProtocolChangedMessage(String id, EChangeType changeType) : base (changeType)
        {
            ID = id;
        }

        public override string UniqueID
        {
            get 
            {
                string uniqueId = ID + "#" + Type;
                // Only the property constructor sets PropertyName, giving e.g. "p1#CHANGED#Port"
                // rather than "p1#REMOVED".
                if (PropertyName != null) uniqueId += "#" + PropertyName;
                return uniqueId;
            }
        }
    }
}
