/*
 * Immutable description of one port: its number and whether it can output, input, or do both at
 * once. Equality and hashing use all four fields. The static factories build the four valid
 * combinations.
 */
using System;

namespace DMXLIB
{
    [Serializable]
	public sealed class DMXPortMetadata
	{
		public readonly int Port;
        public readonly bool IsOutput;
        public readonly bool IsInput;
        public readonly bool IsDuplex;

        /// <summary>
        /// Duplex requires both directions, so (1, true, false, true) throws; port numbers must be
        /// zero or greater.
        /// </summary>
        public DMXPortMetadata(int port, bool isOutput, bool isInput, bool isDuplex)
        {
            if (isDuplex)
            {
                if (!isOutput || !isInput)
                {
                    throw new ArgumentException("Port can't be bidirectional if it's not an output and an input", "isDuplex");
                }
            }

            if (port < 0)
            {
                throw new ArgumentOutOfRangeException("port");
            }

            this.Port = port;
            this.IsOutput = isOutput;
            this.IsInput = isInput;
            this.IsDuplex = isDuplex;
        }

        public override bool Equals(object obj)
        {
            DMXPortMetadata r = obj as DMXPortMetadata;
            return r != null && (r.Port == Port && r.IsOutput == IsOutput && r.IsInput == IsInput && r.IsDuplex == IsDuplex);
        }

        public override int GetHashCode()
        {
            return Port.GetHashCode() + 17 * IsOutput.GetHashCode() + 31 * IsInput.GetHashCode() + 61 * IsDuplex.GetHashCode();
        }

        public override string ToString()
        {
            return "PM: " + Port;
        }

        public static DMXPortMetadata GetInputPort(int port)
        {
            return new DMXPortMetadata(port,false,true,false);
        }

        public static DMXPortMetadata GetOutputPort(int port)
        {
            return new DMXPortMetadata(port,true,false,false);
        }

        /// <summary>
        /// Both directions may be active together, so AbstractDMXInterface never switches one off
        /// for the other.
        /// </summary>
        public static DMXPortMetadata GetDuplexPort(int port)
        {
            return new DMXPortMetadata(port,true,true,true);
        }

        /// <summary>
        /// Both directions, but not at once: AbstractDMXInterface switches the other direction off
        /// when one is enabled.
        /// </summary>
        public static DMXPortMetadata GetSimplexPort(int port)
        {
            return new DMXPortMetadata(port, true, true, false);
        }
    }
}
