/*
 * Carries the manager or service an event is about and its tree's count then.
 */
using System;

namespace org.symefen.lumos.Kernel.Run
{
    public class RunEventArgs<T> : EventArgs
    {
        public readonly T Instance;
        public readonly int Total;

        public RunEventArgs(T instance, int total)
        {
            Instance = instance;
            Total = total;
        }
    }
}
