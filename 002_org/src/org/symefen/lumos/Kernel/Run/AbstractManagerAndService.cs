/*
 * Tracks two separate lifecycle flags, initialized and started, for managers that are also
 * services. Subclasses call the protected methods, which throw on a repeated initialize or start
 * and clear the flag on shutdown or stop. Each public flag can be narrowed by a virtual hook.
 */
using System;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Log;

namespace org.symefen.lumos.Kernel.Run {
    public abstract class AbstractManagerAndService : LumosRemoteObject {
        protected readonly ILumosLog log;

        protected AbstractManagerAndService() : this(false) {
        }

        private bool _isInitialized = false;
        private bool _isStarted = false;

        /// <summary>
        /// The logger is looked up by the runtime subclass type, so each derived manager logs under
        /// its own type; passing true wraps that logger in the decorator.
        /// </summary>
        protected AbstractManagerAndService(bool singleException) : base(true) {
            ILumosLog _log = LumosLogger.getInstance(this.GetType());
            if(singleException)
                log = new SingleExceptionDecorator(_log);
            else
                log = _log;
        }

        public string ManagerName => this.GetType().Name;
        public string ServiceName => ManagerName;

        public bool IsInitialized {
            // True only while the private flag is set and the subclass hook agrees, so a hook
            // returning false lets initializeManager run again even though the flag is already
            // set.
            get => _isInitialized && IsInitializedHook;
            private set => _isInitialized = value;
        }
        protected virtual bool IsInitializedHook => true;

        public bool IsStarted {
            // Same rule as IsInitialized: a false hook lets startService succeed again while the
            // flag is still set.
            get => _isStarted && IsStartedHook;
            private set => _isStarted = value;
        }
        protected virtual bool IsStartedHook => true;

        protected virtual void initializeManager() {
            if(IsInitialized)
                throw new InvalidOperationException("Manager already initialized: " + ManagerName);

            IsInitialized = true;
        }

        protected virtual void shutdownManager() {
            IsInitialized = false;
        }

        protected void startService() {
            if(IsStarted)
                throw new InvalidOperationException("Manager already started: " + ServiceName);

            IsStarted = true;
        }

        protected void stopService() {
            IsStarted = false;
        }

        public virtual void StartupFinished() { }
    }
}
