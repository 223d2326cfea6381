/*
 * Reports a change to a collection-valued property. It passes fqn and name to the base with a null
 * new value and carries the list change type and per-item IDs, indexes and source indexes.
 * UniqueID extends the base ID with the change type and the item IDs.
 */
using System;
using LumosLIB.Kernel;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public sealed class CollectionPropertyChangedMessage : PropertyChangedMessage
    {
        /// <summary>
        /// String array with unique item ids of changed item.
        /// </summary>
        public readonly string[] CollectionIDs;
        public readonly int[] CollectionIndexes;

        public readonly int?[] CollectionSourceIndexes;

        public readonly EListChangeType Type;

        public CollectionPropertyChangedMessage(string fqn, string name, EListChangeType type, string[] collectionIDs, int[] collectionIndexes, int?[] collectionSourceIndexes)
            : base(fqn, name, null)
        {
            CollectionIDs = collectionIDs;
            Type = type;
            CollectionIndexes = collectionIndexes;
            CollectionSourceIndexes = collectionSourceIndexes;
        }

        public override string UniqueID
        {
            get
            {
                // Appending Type and the IDs imploded with '#' gives distinct keys when the same
                // property changes in different ways or for different items.
                return base.UniqueID + "#" + Type + "#" + LumosTools.Implode(CollectionIDs, "#");
            }
        }
    }
}
