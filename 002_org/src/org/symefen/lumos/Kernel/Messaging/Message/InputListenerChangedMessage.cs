/*
 * Message reporting a change of the given kind to an input listener.
 */
using org.symefen.lumos.Kernel.Input;
using System;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class InputListenerChangedMessage : AbstractChangedMessage
    {
        public readonly InputID ID;

        public InputListenerChangedMessage(InputID id, EChangeType type)
            : base(type) {
            ID = id;
        }

        public override string UniqueID
        {
            get
            {
                // Built only from the listener ID, so changes of different types for the same
                // listener share one key.
                return ID.ToString();
            }

        }
    }
}
