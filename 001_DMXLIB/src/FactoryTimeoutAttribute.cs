using System;

namespace DMXLIB
{
    /// <summary>
    /// On a factory class: the time in ms the host waits for each call of the factory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FactoryTimeoutAttribute : Attribute
    {
        public FactoryTimeoutAttribute(int timeoutInMs)
        {
            TimeoutInMs = timeoutInMs;
        }

        public int TimeoutInMs { get; private set; }
    }
}
