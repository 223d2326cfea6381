/*
 * Reports one DMX channel taking a new byte value, with an optional source.
 */
using System;
using org.symefen.lumos.Kernel.DMX;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    [Serializable]
    public class DMXValueChangeMessage : AbstractMessage
    {
        public readonly byte DMXValue;
        
        public readonly int DMXAddress;

        public readonly DMXSourceMetadata? Source;

        public override String ToString()
        {
            return "DMXValueChangeMessage: " + DMXAddress + ", " + DMXValue;
        }

        public DMXValueChangeMessage(int dmxAddress, byte dmxValue, DMXSourceMetadata? source)
        {
            DMXValue = dmxValue;
            DMXAddress = dmxAddress;
            Source = source;
        }

        public override string UniqueID
        {
            get 
            {
              // Concatenating with "" turns the int into its decimal text. Two messages for the
              // same address therefore share a unique ID whatever their value or source.
              return "" + DMXAddress;
            }
        }
    }
}
