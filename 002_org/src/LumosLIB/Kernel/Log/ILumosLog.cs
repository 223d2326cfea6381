using System;

namespace LumosLIB.Kernel.Log
{
    /// <summary>
    /// The kernel's log: the plug-in API's log (each call returns whether the message was
    /// written) with an on/off switch, a local-only switch and ErrorOrDebug.
    /// </summary>
    public interface ILumosLog : DMXLIB.ILog
    {
        bool Enabled { get; set; }
        bool LocalOnly { get; set; }

        bool ErrorOrDebug(string message, params object[] paras);
        bool ErrorOrDebug(string message, Exception e, params object[] paras);
    }

    public enum ELogLevel
    {
        DEBUG,
        INFO,
        WARN,
        ERROR,
        FATAL
    }
}
