/*
 * Reports a MIDI layer being added, removed or changed. It optionally carries the changed
 * property's name and new value.
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class MIDILayerChangedMessage : AbstractChangedMessage
    {
        public readonly string MIDILayerID;

        public readonly String PropertyName;

        public readonly Object NewValue;

        public MIDILayerChangedMessage(String id, EChangeType type)
            : base (type)
        {
            MIDILayerID = id;
        
        }

        /// <summary>
        /// A property change always uses CHANGED as its type.
        /// </summary>
        public MIDILayerChangedMessage(String id, String propertyName, Object newValue) : this(id, EChangeType.CHANGED)
        {
            PropertyName = propertyName;
            NewValue = newValue;
        }

        public override string UniqueID
        {
            get 
            {
                string uniqueId = MIDILayerID + "#" + Type;
                // PropertyName is null after the type-only constructor, so "L#ADDED" gets no
                // suffix. A property change gives e.g. "L#CHANGED#Color".
                if (PropertyName != null) uniqueId += "#" + PropertyName;
                return uniqueId;												  
            }
        }
    }
}
