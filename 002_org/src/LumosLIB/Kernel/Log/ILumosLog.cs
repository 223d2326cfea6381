using System;

namespace LumosLIB.Kernel.Log
{
    /// <summary>
    /// The kernel's log: each call returns whether the message was written.
    /// </summary>
    public interface ILumosLog
    {
        bool Enabled { get; set; }
        bool LocalOnly { get; set; }

        bool IsDebugEnabled { get; }
        bool IsInfoEnabled { get; }
        bool IsWarnEnabled { get; }
        bool IsErrorEnabled { get; }
        bool IsFatalEnabled { get; }

        bool Debug(string message, params object[] paras);
        bool Info(string message, params object[] paras);
        bool Warn(string message, params object[] paras);
        bool Error(string message, params object[] paras);
        bool Fatal(string message, params object[] paras);

        bool Debug(string message, Exception e, params object[] paras);
        bool Info(string message, Exception e, params object[] paras);
        bool Warn(string message, Exception e, params object[] paras);
        bool Error(string message, Exception e, params object[] paras);
        bool Fatal(string message, Exception e, params object[] paras);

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
