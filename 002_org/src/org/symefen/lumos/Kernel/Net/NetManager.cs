using System;
using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Main;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Net {
    /// <summary>
    /// The kernel's network manager, found and started by the run manager.
    /// </summary>
    public class NetManager : AbstractNetManager, IManager, IService {
        private static readonly NetManager instance = new NetManager();

        public static NetManager getInstance() {
            return instance;
        }

        private NetManager() {
        }

        protected override LumosSystemInfo SystemInfo => KernelRunManager.Instance.SystemInfo;

        public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(new Type[0]);
        public ReadOnlyCollection<Type> ServiceDependencies => new ReadOnlyCollection<Type>(new Type[0]);

        public void initialize() => initializeManager();
        public void shutdown() => shutdownManager();

        void IService.startService() => startService();
        void IService.stopService() {
            stopUdpSendService();
            stopUdpListenServices();
            stopService();
        }
    }
}
