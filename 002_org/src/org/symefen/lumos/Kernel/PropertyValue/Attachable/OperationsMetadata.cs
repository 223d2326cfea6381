/*
 * Immutable, serializable holder of one cardinality count, with no range check on the value.
 */
using System;

namespace org.symefen.lumos.Kernel.PropertyValue.Attachable
{
    [Serializable]
    public sealed class OperationsMetadata
    {
        public readonly int Cardinality;

        public OperationsMetadata(int cardinality)
        {
            Cardinality = cardinality;
        }
    }
}
