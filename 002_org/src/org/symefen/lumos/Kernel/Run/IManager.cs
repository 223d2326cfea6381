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
    public interface IManager {
        /// <summary>
        /// The name of this manager instance.
        /// </summary>
        string ManagerName { get; }

        /// <summary>
        /// Is true if the manager is started
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// try to initilize
        /// </summary>
        void initialize();

        /// <summary>
        /// Stops the initialize
        /// </summary>
        void shutdown();

        /// <summary>
        /// This is called after all services and managers of the kernel are 
        /// up and running. Useful for resource synchronisation and startuptasks that can be executed
        /// independently.
        /// </summary>
        void StartupFinished();

        /// <summary>
        /// Returns a list of known service dependencies. All given managers point to supported instances included in
        /// the running kernel context.
        /// </summary>
        ReadOnlyCollection<Type> ManagerDependencies { get; }
    }
}
