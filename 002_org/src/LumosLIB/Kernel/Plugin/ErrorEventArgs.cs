/*
 * Carries an optional exception and an optional enabled state for an error event; both default to
 * null when omitted.
 */
using System;

namespace LumosLIB.Kernel.Plugin
{
    public class ErrorEventArgs : EventArgs
    {
        public readonly Exception ExceptionObject;
        public readonly bool? EnabledStatus;

        public ErrorEventArgs(bool? enabledStatus = null, Exception ex = null)
        {
            this.EnabledStatus = enabledStatus;
            this.ExceptionObject = ex;
        }
    }
}
