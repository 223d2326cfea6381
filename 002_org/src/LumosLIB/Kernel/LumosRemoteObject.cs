using System;

namespace LumosLIB.Kernel
{
    /// <summary>
    /// Base of kernel objects that may be handed across application domains; an object made
    /// with infinite lifetime is never dropped by the remoting lease.
    /// </summary>
    public abstract class LumosRemoteObject : MarshalByRefObject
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
    }
}
