/*
 * Reports a change to one entry of a MIDI layer. Both constructors mirror the layer message's.
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class MIDIEntryChangedMessage : MIDILayerChangedMessage
    {
        public readonly String MIDIEntryID;

        public MIDIEntryChangedMessage(String midiLayerId, String midiEntryId, EChangeType changeType) : base(midiLayerId, changeType)
        {
            MIDIEntryID = midiEntryId;
        }

        public MIDIEntryChangedMessage(String midiLayerId, String midiEntryId, String propertyName, Object newValue) : base (midiLayerId, propertyName, newValue)
        {
            MIDIEntryID = midiEntryId;
        }

        public override string UniqueID
        {
            // Prefixes the entry ID to the layer ID, e.g. entry "e", layer "L" and property
            // "Color" give "e#L#CHANGED#Color".
            get { return MIDIEntryID +"#"+ base.UniqueID; }
        }
    }
}
