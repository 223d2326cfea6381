using System;

namespace DMXLIB
{
    /// <summary>
    /// Log handed to factories and interfaces by the host. Messages are format strings with
    /// paras as arguments; the result tells whether the message was logged.
    /// </summary>
    public interface ILog
    {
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
    }
}
