using System;

namespace LumosLIB.Kernel
{
    /// <summary>
    /// Base of kernel objects that may be handed across application domains; an object made
    /// with infinite lifetime is never dropped by the remoting lease. Dispose runs DisposeHook once.
    /// </summary>
    public abstract class LumosRemoteObject : MarshalByRefObject, IDisposable
    {
        private readonly bool _infiniteLifetime;

        protected LumosRemoteObject() : this(false)
        {
        }

        protected LumosRemoteObject(bool infiniteLifetime)
        {
            _infiniteLifetime = infiniteLifetime;
        }

        public override object InitializeLifetimeService()
        {
            return _infiniteLifetime ? null : base.InitializeLifetimeService();
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (IsDisposed) return;
            IsDisposed = true;
            DisposeHook(disposing);
        }

        protected virtual void DisposeHook(bool disposing)
        {
        }
    }
}
