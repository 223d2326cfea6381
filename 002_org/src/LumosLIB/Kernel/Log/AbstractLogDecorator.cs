/*
 * Wraps another ILumosLog and forwards every property and log call to it unchanged, so a derived
 * decorator overrides only the calls it needs to alter. Decorators can be stacked, because each
 * one is itself an ILumosLog and can be wrapped again. The constructor rejects a null logger, so
 * forwarding never meets a null target. The two ErrorOrDebug overloads are not virtual and pass
 * through the virtual Debug methods, so any Debug override in a derived decorator also applies to
 * them.
 */
using DMXLIB;
using System;

namespace LumosLIB.Kernel.Log
{
    public abstract class AbstractLogDecorator : ILumosLog
    {
        /// <summary>
        /// Target of all forwarding. It is set once in the constructor and is never null
        /// afterwards.
        /// </summary>
        private readonly ILumosLog _logger;
        private const bool DEBUG_BUILD = false;

        protected AbstractLogDecorator(ILumosLog log)
        {
            // Failing here, at construction, keeps every later forwarded call from throwing a
            // NullReferenceException.
            if (log == null)
            {
                throw new ArgumentNullException("log");
            }

            this._logger = log;
        }

        /// <summary>
        /// Reads and writes go straight to the wrapped logger, so this decorator keeps no enabled
        /// state of its own.
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return _logger.Enabled;
            }
            set
            {
                _logger.Enabled = value;
            }
        }


        public virtual bool LocalOnly
        {
            get
            {
                return _logger.LocalOnly;
            }
            set
            {
                _logger.LocalOnly = value;
            }
        }

        public virtual bool IsDebugEnabled
        {
            get
            {
                return _logger.IsDebugEnabled;
            }
        }

        public virtual bool IsInfoEnabled
        {
            get
            {
                return _logger.IsInfoEnabled;
            }
        }

        public virtual bool IsWarnEnabled
        {
            get
            {
                return _logger.IsWarnEnabled;
            }
        }

        public virtual bool IsErrorEnabled
        {
            get
            {
                return _logger.IsErrorEnabled;
            }
        }

        public virtual bool IsFatalEnabled
        {
            get
            {
                return _logger.IsFatalEnabled;
            }
        }

        /// <summary>
        /// Every virtual log method returns whatever the wrapped logger returns. Derived decorators
        /// override these methods to reroute a call or to drop it.
        /// </summary>
        public virtual bool Debug(string message, params object[] paras)
        {
            return _logger.Debug(message, paras);
        }

        public virtual bool Info(string message, params object[] paras)
        {
            return _logger.Info(message, paras);
        }

        public virtual bool Warn(string message, params object[] paras)
        {
            return _logger.Warn(message, paras);
        }

        public virtual bool Error(string message, params object[] paras)
        {
            return _logger.Error(message, paras);
        }

        public virtual bool Fatal(string message, params object[] paras)
        {
            return _logger.Fatal(message, paras);
        }

        public virtual bool Debug(string message, Exception e, params object[] paras)
        {
            return _logger.Debug(message, e, paras);
        }

        public virtual bool Info(string message, Exception e, params object[] paras)
        {
            return _logger.Info(message, e, paras);
        }

        public virtual bool Warn(string message, Exception e, params object[] paras)
        {
            return _logger.Warn(message, e, paras);
        }

        public virtual bool Error(string message, Exception e, params object[] paras)
        {
            return _logger.Error(message, e, paras);
        }

        public virtual bool Fatal(string message, Exception e, params object[] paras)
        {
            return _logger.Fatal(message, e, paras);
        }

        /// <summary>
        /// Logs at debug level only. Because it calls the virtual Debug, a derived class's
        /// throttling or rerouting of Debug also applies here.
        /// </summary>
        public bool ErrorOrDebug(string message, params object[] paras)
        {
            return Debug(message, paras);
        }

        public bool ErrorOrDebug(string message, Exception e, params object[] paras)
        {
            return Debug(message, e, paras);
        }
    }
}
