/*
 * A single shared input source for a manually driven beat count, reported as a beat input. Each
 * IncrementBeat call raises its current value by one, within a declared range of 0 to
 * UInt64.MaxValue.
 */
using System;
using System.CodeDom.Compiler;
using System.Timers;
using LumosLIB.Kernel;
using LumosLIB.Tools.I18n;
using org.symefen.lumos.Kernel.Input.v2;

namespace org.symefen.lumos.Kernel.Beat
{
    public class BeatInputSource : AbstractInputSource
    {
        /// <summary>
        /// Created once when the type loads; the private constructor leaves getInstance as the only
        /// way to reach it.
        /// </summary>
        private static readonly BeatInputSource instance = new BeatInputSource();

        private BeatInputSource() : base("manuel_beat", DummyT._("Manual Beat"), new ParameterCategory(DummyT._("Beat")))
        {
             
        }

        public static BeatInputSource getInstance()
        {
            return instance;
        }

        public void IncrementBeat()
        {
            // Any value that is not a ulong, such as an unset one, restarts the count at 1; a
            // value of 5 becomes 6.
            if (!(CurrentValue is ulong))
                CurrentValue = 1UL;
            else
                CurrentValue = ((ulong)CurrentValue)+1;
        }

        public override EWellKnownInputType AutoGraphIOType
        {
            get
            {
                return EWellKnownInputType.BEAT;
            }
        }

        public override object Min
        {
            get
            {
                return 0UL;
            }
        }

        public override object Max
        {
            get
            {
                return UInt64.MaxValue;
            }
        }
    }
}
