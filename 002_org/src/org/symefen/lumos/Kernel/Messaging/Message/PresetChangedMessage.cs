using System;
using LumosLIB.Kernel;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class PresetChangedMessage : AbstractChangedMessage
    {
        /// <summary>
        /// Access ID to the preset object.
        /// </summary>
        public readonly string PresetID;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="presetID">Preset access ID.</param>
        /// <param name="type">Change type.</param>
        public PresetChangedMessage(string presetID, EChangeType type)
            : base(type)
        {
            // The ID must be neither null nor empty, because the merge key is built from it.
            if (presetID == null) throw new ArgumentNullException("presetID");
            if (presetID.Equals(String.Empty)) throw new ArgumentException("presetID");

            PresetID = presetID;
        }
        
        /// <returns>Unique ID of this message.</returns>
        public override string UniqueID
        {
            get
            {
                return PresetID + "#" + Type;
            }
        }
    }
}
