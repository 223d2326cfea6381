/*
 * Reports a batch of DMX channel values as parallel address and value arrays. Both arrays are
 * checked for null and equal length. The start-address constructor numbers the channels
 * consecutively, and UniqueID is built from every address.
 */
using System;
using System.Linq;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.DMX;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class DMXValuesChangeMessage : AbstractMessage
    {
        public readonly byte[] DMXValues;

        public readonly int[] DMXAddresses;

        public readonly DMXSourceMetadata[] Sources;

        /// <summary>
        /// Addresses run on from startAddress, e.g. start 10 with three values gives 10, 11, 12. A
        /// null dmxValues yields an empty range and then fails the null check below.
        /// </summary>
        public DMXValuesChangeMessage(int startAddress, byte[] dmxValues)
            :this(Enumerable.Range(startAddress, dmxValues.NullToEmpty().Count()).ToArray(), dmxValues, null)
        {
        }

        public DMXValuesChangeMessage(int[] dmxAddresses, byte[] dmxValues, DMXSourceMetadata[] sources)
        {
            if (dmxAddresses == null || dmxValues == null) throw new ArgumentNullException();
            // Each value pairs with the address at the same index, so the lengths must match.
            if(dmxAddresses.Length != dmxValues.Length) throw new ArgumentException();

            DMXAddresses = dmxAddresses;
            DMXValues = dmxValues;
            // Sources is never null afterwards.
            Sources = sources ?? new DMXSourceMetadata[0];
        }

        public override String ToString()
        {
            return "DMXValuesChangeMessage: " + DMXAddresses.Length;
        }

        public override string UniqueID
        {
            get 
            { 
                return DMXAddresses.Implode("#");
            }
        }
    }
}
