/*
 * Announces disposal of the object identified by fqn. The constructor stores fqn as FQN, which is
 * also the UniqueID, and as MessageID.
 */
using System;


namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public sealed class PropertyObjectDisposedMessage : AbstractMessage
    {
        public readonly String FQN;

        public PropertyObjectDisposedMessage(string fqn)
        {
            FQN = fqn;
            MessageID = fqn;
        }

        public override string UniqueID
        {
            get
            {
                return FQN;
            }
        }
    }
}
