using System;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.Run {
    /// <summary>
    /// A defined state-ful service component.
    /// 
    /// Defined states are STARTED, INITIALIZED.
    /// Various transitions may occur until the service is fulfilled. (STARTING, SHUTDOWN)
    /// 
    /// </summary>
    public interface IService {
        /// <summary>
        /// The name of this service.
        /// </summary>
        string ServiceName { get; }

        /// <summary>
        /// Is true if the service is started
        /// </summary>
        bool IsStarted { get; }

        /// <summary>
        /// try to start service
        /// </summary>
        void startService();

        /// <summary>
        /// Stops the service
        /// </summary>
        void stopService();

        /// <summary>
        /// This is called after all services and managers of the kernel are 
        /// up and running. Useful for resource synchronisation and startuptasks that can be executed
        /// independently.
        /// </summary>
        void StartupFinished();

        /// <summary>
        /// Returns a list of known service dependencies. All given services point to supported instances included in
        /// the running kernel context.
        /// </summary>
        ReadOnlyCollection<Type> ServiceDependencies { get; }
    }
}
