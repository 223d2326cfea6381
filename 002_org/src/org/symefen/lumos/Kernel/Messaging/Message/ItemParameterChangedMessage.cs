/*
 * Reports a parameter change on one item of a collection. UniqueID appends the item ID to the
 * parameter message's ID, so the same parameter changing on different items gives distinct keys.
 */
using System;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public sealed class ItemParameterChangedMessage : ParameterChangedMessage
    {
        /// <summary>
        /// Id of the changed collection item.
        /// </summary>
        public readonly string ItemID;

        public ItemParameterChangedMessage(string fqn, string name, string itemId, string parameterName, object newValue)
            : base(fqn, name, parameterName, newValue)
        {
            ItemID = itemId;
        }

        public override string UniqueID
        {
            get
            {
                return base.UniqueID + "#" + ItemID;
            }
        }
    }
}
