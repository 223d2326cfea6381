using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace DMXLIB
{
    /// <summary>
    /// Wraps a factory so that no call of the host waits longer than Timeout for it: a call that
    /// runs longer throws TimeoutException (the call itself goes on in the background).
    /// </summary>
    public class FactoryTimeoutDecorator : IDMXInterfaceFactory
    {
        private readonly IDMXInterfaceFactory _factory;

        public FactoryTimeoutDecorator(IDMXInterfaceFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            _factory = factory;
            Timeout = 5000;
        }

        public ILog Logger { get; set; }

        /// <summary>
        /// In ms.
        /// </summary>
        public int Timeout { get; set; }

        public string VendorID
        {
            get { return Run(() => _factory.VendorID, "VendorID"); }
        }

        public void initialize()
        {
            Run(() => { _factory.initialize(); return true; }, "initialize");
        }

        public IEnumerable<DMXInterfaceMetadata> Interfaces
        {
            get { return Run(() => ToList(_factory.Interfaces), "Interfaces"); }
        }

        public IEnumerable<DMXInterfaceMetadata> SupportedInterfaces
        {
            get { return Run(() => ToList(_factory.SupportedInterfaces), "SupportedInterfaces"); }
        }

        public IDMXInterface CreateInterface(DMXInterfaceMetadata meta)
        {
            return Run(() => _factory.CreateInterface(meta), "CreateInterface");
        }

        public void Dispose()
        {
            Run(() => { _factory.Dispose(); return true; }, "Dispose");
        }

        /// <summary>
        /// Lists are made inside the call, so a lazy sequence of the factory is timed as well.
        /// </summary>
        private static IEnumerable<DMXInterfaceMetadata> ToList(IEnumerable<DMXInterfaceMetadata> e)
        {
            return e == null ? null : e.ToList();
        }

        private T Run<T>(Func<T> call, string name)
        {
            Task<T> t = Task.Run(call);
            try
            {
                if (!t.Wait(Timeout))
                {
                    if (Logger != null)
                    {
                        Logger.Warn("Call {0} of factory {1} took longer than {2} ms", name, _factory.GetType().Name, Timeout);
                    }
                    throw new TimeoutException(name + " of factory " + _factory.GetType().Name + " timed out after " + Timeout + " ms");
                }
            }
            catch (AggregateException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return t.Result;
        }
    }
}
