/*
 * Exposes one DMX input channel as a numeric input source from 0 to 255, identified by universe
 * and offset and filed under a DMX-IN category for each universe.
 */
using LumosLIB.Kernel;
using DMXLIB;

namespace org.symefen.lumos.Kernel.Input.v2
{
    public class DMXInInputSource : AbstractInputSource
    {
        private readonly int _address;

        public DMXInInputSource(int offset, int universe)
            :base($"DMX-IN {universe}.{offset}", $"{universe}.{offset}", 
                 new ParameterCategory("DMX-IN",new ParameterCategory($"{universe}")))
        {
            // Universes count from 1, so universe 2 at offset 5 gives UNIVERSE_SIZE + 5.
            _address = (universe - 1)*LumosDMXConstants.UNIVERSE_SIZE + offset;
        }

        public int DMXInAddress => _address;

        public void SetDMXIn(byte value)
        {
            CurrentValue = (double) value;
        }

        public override EWellKnownInputType AutoGraphIOType => EWellKnownInputType.NUMERIC;
        public override object Min => (byte) 0;
        public override object Max => (byte) 255;
    }
}
