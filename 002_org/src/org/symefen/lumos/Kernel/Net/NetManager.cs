/*
 * A single network manager that takes its system info from the current kernel run manager.
 * initialize registers the broadcast-address setting with a default, and starting the service
 * reads that setting back and turns it into the target address. An unparsable value falls back to
 * the broadcast address. Stopping ends UDP sending, then UDP listening, then the base service.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using org.symefen.lumos.Kernel.Main;
using org.symefen.lumos.Kernel.Run;
using org.symefen.lumos.Kernel.Settings;

namespace org.symefen.lumos.Kernel.Net {
    /// <summary>
    /// The kernel's network manager, found and started by the run manager. Its service sends the
    /// kernel's presence datagram to the address of the setting NET.BROADCAST_ADDRESS (the
    /// broadcast address unless set), but not when the kernel runs with -nonetwork.
    /// </summary>
    public class NetManager : AbstractNetManager, IManager, IService {
        private static readonly NetManager instance = new NetManager();

        public static NetManager getInstance() {
            return instance;
        }

        private NetManager() {
        }

        /// <summary>
        /// Read through KernelRunManager.Instance on each access, so each datagram gets system info
        /// built fresh, with the host's current IP addresses.
        /// </summary>
        protected override LumosSystemInfo SystemInfo => KernelRunManager.Instance.SystemInfo;

        public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(new[] { typeof(SettingsManager) });
        public ReadOnlyCollection<Type> ServiceDependencies => new ReadOnlyCollection<Type>(new Type[0]);

        public void initialize() {
            initializeManager();
            SettingsManager.getInstance().registerSetting(new SettingsMetadata(LumosSettings.NET_BROADCAST_ADDRESS, ESettingsRegisterType.APPLICATION),
                IPAddress.Broadcast.ToString());
        }

        public void shutdown() => shutdownManager();

        void IService.startService() {
            startService();
            // The base service is already started here; with no run manager or NoNetwork set, only
            // the address and UDP sending are skipped.
            if (KernelRunManager.Instance == null || KernelRunManager.Instance.NoNetwork)
                return;
            string address = SettingsManager.getInstance().getSetting<string>(ESettingsType.APPLICATION, LumosSettings.NET_BROADCAST_ADDRESS);
            IPAddress target;
            if (!IPAddress.TryParse(address, out target)) {
                log.Warn("Setting {0}: '{1}' is no IP address, the broadcast address is used.", LumosSettings.NET_BROADCAST_ADDRESS, address);
                target = IPAddress.Broadcast;
            }
            BroadcastAddress = target;
            startUdpSendService();
        }

        void IService.stopService() {
            // Listening is stopped here as well, although this method does not start it.
            stopUdpSendService();
            stopUdpListenServices();
            stopService();
        }
    }
}
