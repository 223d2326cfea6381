/*
 * Immutable payload for DMX input events, carrying the source interface's ID, the port, the start
 * address and a byte or byte block.
 */
using System;

namespace DMXLIB
{
    [Serializable]
	public sealed class DMXInChangedEventArgs<T>:EventArgs
	{
		public readonly int Port;
		public readonly int Address;
		public readonly T Value;
        public readonly string InterfaceID;

        public DMXInChangedEventArgs(string interfaceId, int port, int address, T value)
		{
            InterfaceID = interfaceId;
            Address = address;
			Port = port;
			Value = value;
		}
	}
}
