using System;
using System.Collections.ObjectModel;
using System.Threading;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Run;
using org.symefen.lumos.Kernel.Statistic;

namespace org.symefen.lumos.Kernel.Monitoring
{
    /// <summary>
    /// The kernel's monitoring manager, found and started by the run manager after the
    /// <see cref="Resource.ResourceManager"/>. It keeps the runtime statistic in the application's
    /// Statistics.xml.
    /// </summary>
    public class MonitoringManager : AbstractMonitoringManager, IManager
    {
        private static readonly object instanceLock = new object();
        private static MonitoringManager instance;

        /// <summary>
        /// The manager of the current kernel run; after a shutdown the next call gives a new one,
        /// as the base stops its per-second timer for good at shutdown.
        /// </summary>
        public static MonitoringManager getInstance()
        {
            lock (instanceLock)
                return instance ?? (instance = new MonitoringManager());
        }

        private MonitoringManager()
        {
            registerStatisticModule(new RuntimeModule());
        }

        protected override IResourceManager ResourceManager => Resource.ResourceManager.getInstance();

        protected override string MonitoringManagerName => ManagerName;

        protected override void registerProcessMonitorThreadRun(ThreadStart threadRun, string name)
        {
            new Thread(threadRun) { IsBackground = true, Name = name }.Start();
        }

        public ReadOnlyCollection<Type> ManagerDependencies =>
            new ReadOnlyCollection<Type>(new[] { typeof(Resource.ResourceManager) });

        public void initialize() => initializeManager();

        public void shutdown()
        {
            shutdownManager();
            lock (instanceLock)
                if (instance == this) instance = null;
        }
    }
}
