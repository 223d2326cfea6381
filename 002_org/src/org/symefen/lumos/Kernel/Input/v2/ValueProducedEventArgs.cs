/*
 * Event data pairing an input source with a newly produced value and an optional session string,
 * which defaults to null.
 */
using System;

namespace org.symefen.lumos.Kernel.Input.v2
{
    public class ValueProducedEventArgs : EventArgs
    {
        public readonly IInputSource Source;
        public readonly object NewValue;
        public readonly String SourceSession;

        public ValueProducedEventArgs(IInputSource src, object nv, String sourceSession = null)
        {
            Source = src;
            NewValue = nv;
            SourceSession = sourceSession;
        }
    }
}
