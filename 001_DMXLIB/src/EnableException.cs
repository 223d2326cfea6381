using System;

namespace DMXLIB
{
    /// <summary>
    /// Thrown by an interface when it can't be enabled, or a port can't be switched on.
    /// </summary>
    [Serializable]
    public class EnableException : Exception
    {
        public enum EReason
        {
            CONFIGURATION_ERROR,
            DEVICE_ERROR
        }

        public EnableException(string message, EReason reason)
            : base(message)
        {
            Reason = reason;
        }

        public EReason Reason { get; private set; }
    }
}
