/*
 * Wraps log4net loggers with per-instance enabled and local-only switches and optional
 * asynchronous writing. Until StartupFinished sets ASYNC_LOG, every message is written on the
 * caller's thread. After that, Debug, Info and Warn messages are queued in one static
 * BlockingCollection and written by a single low-priority background thread, while Error and Fatal
 * are queued only when ASYNC_LOG_4_ERROR_AND_FATAL is set. Whenever queueing is off or the queue
 * no longer accepts items, the message is written synchronously instead, and Shutdown closes the
 * queue and waits for it to drain.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using log4net;
using LumosLIB.Tools;
using Exception = System.Exception;

namespace LumosLIB.Kernel.Log
{
    public class LumosLogger : ILumosLog
    {
        private const bool DEBUG_BUILD = false;

        /// <summary>
        /// Read on every call without locking. Shutdown clears it so that later messages go
        /// straight to log4net.
        /// </summary>
        public static bool ASYNC_LOG                    = false;
        public static bool ASYNC_LOG_4_ERROR_AND_FATAL  = false;

        /// <summary>
        /// Each item holds the level constant, message, exception, format arguments and the logger
        /// that produced it, so the consumer writes through the matching log4net logger.
        /// </summary>
        private static readonly BlockingCollection<Tuple<int, string, Exception, object[], LumosLogger>> LOG_QUEUE = new BlockingCollection<Tuple<int, string, Exception, object[], LumosLogger>>();
        private static readonly Thread LOG_THREAD                                                                    = new Thread(ProcessLogQueue)
        {
            Name = "Log-Thread",
            IsBackground = true,
            Priority = ThreadPriority.Lowest,
        };
        
        /// <summary>
        /// The consumer thread starts on first use of the class and runs for the life of the
        /// process, blocking while the queue is empty.
        /// </summary>
        static LumosLogger()
        {
            LOG_THREAD.Start();
        }
        public static void Shutdown()
        {
            ASYNC_LOG = false;
            // After CompleteAdding, producers either see IsAddingCompleted or catch the failing
            // Add, and in both cases they write synchronously.
            LOG_QUEUE.CompleteAdding();
            // Waits up to 100 x 100 ms for the queue to empty. c stays positive only if the queue
            // emptied in time, and then Shutdown returns.
            var c = 100;
            while (!LOG_QUEUE.IsCompleted && c-- > 0) Thread.Sleep(100);

            if (c > 0) return;

            {
                // Otherwise the consumer is aborted, and a fresh thread drains what is left, with
                // up to another 50 x 100 ms allowed.
                LOG_THREAD.Abort();
                var t = new Thread(ProcessLogQueue)
                {
                    Name = "Log-Thread-Backup",
                    IsBackground = true,
                };
                t.Start();
                
                c = 50;
                while (!LOG_QUEUE.IsCompleted && c-- > 0) Thread.Sleep(100);
            }
        }

        public static void StartupFinished()
        {
            ASYNC_LOG = true;
        }


        /// <summary>
        /// These level codes are stored as Item1 of each queued tuple and are switched on in
        /// ProcessLogQueue.
        /// </summary>
        private const int DEBUG = 0;
        private const int INFO  = 1;
        private const int WARN  = 2;
        private const int ERROR = 3;
        private const int FATAL = 4;

        private readonly ILog log;


        /// <summary>
        /// New loggers start enabled and not local-only. The getInstance overloads that take flags
        /// override both settings.
        /// </summary>
        private LumosLogger()
        {
            this.Enabled = true;
            this.LocalOnly = false;
        }
        private LumosLogger(Type type) : this()
        {
            if (type == null) throw new ArgumentNullException(nameof(type));

            this.log        = LogManager.GetLogger(type);
        }
        private LumosLogger(string name) : this()
        {
            if (string.IsNullOrWhiteSpace(name)) throw new ArgumentNullException(nameof(name));

            this.log        = LogManager.GetLogger(name);
        }
        
        
        public static ILumosLog getInstance<T>()
        {
            return getInstance(typeof(T));
        }
        /// <summary>
        /// Each call builds a new wrapper, so Enabled and LocalOnly set on one instance do not
        /// affect other instances for the same type.
        /// </summary>
        public static ILumosLog getInstance(Type t)
        {
            return new LumosLogger(t);
        }
        public static ILumosLog getInstance(string name)
        {
            return new LumosLogger(name);
        }
        
        public static ILumosLog getInstance<T>(string add)
        {
            return getInstance(typeof(T), add);
        }
        /// <summary>
        /// A suffix extends the type's full name, adding a dot if the suffix lacks one: type A.B
        /// with "C" or ".C" gives logger "A.B.C". A blank suffix uses the type alone.
        /// </summary>
        public static ILumosLog getInstance(Type type, string add)
        {
            if (string.IsNullOrWhiteSpace(add)) return getInstance(type);

            if (type == null) throw new ArgumentNullException(nameof(type));
            string name = type.FullName;
            if (!add.StartsWith(".")) name += ".";
            name += add;

            return getInstance(name);
        }
        
        public static ILumosLog getInstance<T>(bool enabled, bool local = false)
        {
            return getInstance(typeof(T), enabled, local);
        }
        public static ILumosLog getInstance(Type t, bool enabled, bool local = false)
        {
            var inst = getInstance(t);
            inst.Enabled   = enabled;
            inst.LocalOnly = local;
            return inst;
        }
        public static ILumosLog getInstance(string name, bool enabled, bool local = false)
        {
            var inst = getInstance(name);
            inst.Enabled   = enabled;
            inst.LocalOnly = local;
            return inst;
        }

        
        
        
        public bool Enabled { get; set; }
        public bool LocalOnly { get; set; }



        /// <summary>
        /// Enabled is checked first, so a disabled wrapper reports every level as off whatever the
        /// log4net configuration says.
        /// </summary>
        public bool IsDebugEnabled { get { return this.Enabled && this.log.IsDebugEnabled; } }
        public bool IsInfoEnabled { get { return this.Enabled && this.log.IsInfoEnabled; } }
        public bool IsWarnEnabled { get { return this.Enabled && this.log.IsWarnEnabled; } }
        public bool IsErrorEnabled { get { return this.Enabled && this.log.IsErrorEnabled; } }
        public bool IsFatalEnabled { get { return this.Enabled && this.log.IsFatalEnabled; } }

        public bool Debug(string message, params object[] paras)
        {
            return Debug(message, null, paras);
        }

        public bool Info(string message, params object[] paras)
        {
            return Info(message, null, paras);
        }
        public bool Warn(string message, params object[] paras)
        {
            return Warn(message, null, paras);
        }
        public bool Error(string message, params object[] paras)
        {
            return Error(message, null, paras);
        }
        public bool Fatal(string message, params object[] paras)
        {
            return Fatal(message, null, paras);
        }

        /// <summary>
        /// Despite the name, both ErrorOrDebug overloads log at debug level only.
        /// </summary>
        public bool ErrorOrDebug(string message, params object[] paras)
        {
            return this.Debug(message, paras);
        }

        public bool Debug(string message, Exception e, params object[] paras)
        {
            if (IsDebugEnabled)
            {
                // The message is queued only when async logging is on, the queue is open and Add
                // succeeds; in every other case it is written now. The return value tells whether
                // the level was enabled, not which path was taken.
                if (!(ASYNC_LOG && !LOG_QUEUE.IsAddingCompleted && Enqueue(DEBUG, message, e, paras)))
                    DebugInternal(message, e, paras);
                return true;
            }
            else return false;
        }

        public bool Info(string message, Exception e, params object[] paras)
        {
            if (IsInfoEnabled)
            {
                if (!(ASYNC_LOG && !LOG_QUEUE.IsAddingCompleted && Enqueue(INFO, message, e, paras)))
                    InfoInternal(message, e, paras);
                return true;
            }
            else return false;
        }
        public bool Warn(string message, Exception e, params object[] paras)
        {
            if (IsWarnEnabled)
            {
                if (!(ASYNC_LOG && !LOG_QUEUE.IsAddingCompleted && Enqueue(WARN, message, e, paras)))
                    WarnInternal(message, e, paras);
                return true;
            }
            else return false;
        }
        public bool Error(string message, Exception e, params object[] paras)
        {
            if (IsErrorEnabled)
            {
                // Error and Fatal follow their own async flag, which Shutdown leaves unchanged. A
                // closed queue still forces a synchronous write.
                if (!(ASYNC_LOG_4_ERROR_AND_FATAL && !LOG_QUEUE.IsAddingCompleted && Enqueue(ERROR, message, e, paras)))
                    ErrorInternal(message, e, paras);
                return true;
            }
            else return false;
        }
        public bool Fatal(string message, Exception e, params object[] paras)
        {
            if (IsFatalEnabled)
            {
                if (!(ASYNC_LOG_4_ERROR_AND_FATAL && !LOG_QUEUE.IsAddingCompleted && Enqueue(FATAL, message, e, paras)))
                    FatalInternal(message, e, paras);
                return true;
            }
            else return false;
        }

        public bool ErrorOrDebug(string message, Exception e, params object[] paras)
        {
            return this.Debug(message, e, paras);
        }

        /// <summary>
        /// Add throws InvalidOperationException once adding is complete, which can happen between
        /// the IsAddingCompleted check and this call. Returning false then sends the caller down
        /// the synchronous path.
        /// </summary>
        private bool Enqueue(int level, string message, Exception e, object[] paras)
        {
            try
            {
                LOG_QUEUE.Add(Tuple.Create(level, message, e, paras, this));
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        private void DebugInternal(string message, Exception e, object[] paras)
        {
            // Formatting happens in BuildMessage on whichever thread writes, so queued messages
            // are formatted by the log thread.
            if (e != null)  this.log.Debug(BuildMessage(true, message, paras), e);
            else            this.log.Debug(BuildMessage(true, message, paras));
        }
        private void InfoInternal(string message, Exception e, object[] paras)
        {
            if (e != null)  this.log.Info(BuildMessage(false, message, paras), e);
            else            this.log.Info(BuildMessage(false, message, paras));
        }
        private void WarnInternal(string message, Exception e, object[] paras)
        {
            if (e != null)  this.log.Warn(BuildMessage(false, message, paras), e);
            else            this.log.Warn(BuildMessage(false, message, paras));
        }
        private void ErrorInternal(string message, Exception e, object[] paras)
        {
            if (e != null)  this.log.Error(BuildMessage(false, message, paras), e);
            else            this.log.Error(BuildMessage(false, message, paras));
        }
        private void FatalInternal(string message, Exception e, object[] paras)
        {
            if (e != null)  this.log.Fatal(BuildMessage(false, message, paras), e);
            else            this.log.Fatal(BuildMessage(false, message, paras));
        }

        /// <summary>
        /// Formats with invariant culture only when arguments are given, so a message without
        /// arguments is passed through as is, braces included. If formatting fails, the raw message
        /// is kept and an error about it is logged without arguments, so that error cannot fail
        /// formatting again.
        /// </summary>
        private object BuildMessage(bool isDebug, string message, object[] paras)
        {
            string msg = message;
            if (paras.NotEmpty())
            {
                try
                {
                    msg = string.Format(CultureInfo.InvariantCulture, message, paras);
                }
                catch (Exception e)
                {
                    this.Error("Error Building Message: " + message + ", Params: [" + paras.Implode("\", \"") + "]", e);
                }
            }
            // Debug messages and local-only loggers wrap the text in LocalLogMessage, and
            // everything else reaches log4net as a plain string.
            return LocalOnly | isDebug ? new LocalLogMessage(msg) : (object)msg;
        }

        
        

        private static void ProcessLogQueue()
        {
            // Blocks until items arrive and ends once the queue is completed and empty. Unknown
            // level codes are skipped.
            foreach (var item in LOG_QUEUE.GetConsumingEnumerable())
            {
                switch (item.Item1)
                {
                    case DEBUG: item.Item5.DebugInternal (item.Item2, item.Item3, item.Item4); break;
                    case INFO : item.Item5.InfoInternal  (item.Item2, item.Item3, item.Item4); break;
                    case WARN : item.Item5.WarnInternal  (item.Item2, item.Item3, item.Item4); break;
                    case ERROR: item.Item5.ErrorInternal (item.Item2, item.Item3, item.Item4); break;
                    case FATAL: item.Item5.FatalInternal (item.Item2, item.Item3, item.Item4); break;
                }
            }
        }
    }
}
