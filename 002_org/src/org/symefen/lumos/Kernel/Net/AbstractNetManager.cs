/*
 * Base for the program's network manager. It keeps one UdpListener per port and at most one
 * UdpSender, and caches network availability and local IPv4 addresses until the system reports an
 * address or availability change. Subclasses start the services through the protected start
 * methods. Once the sender runs, it broadcasts a serialized UdpDatagram describing SystemInfo to
 * both the GUI and the kernel listen ports on every cycle. A listener can be attached with
 * registerNetListener only after startUdpListenService has opened that port; otherwise
 * NotRegisteredException is thrown.
 */
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Run;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace org.symefen.lumos.Kernel.Net {

    public abstract class AbstractNetManager : AbstractManagerAndService, INetManager {

        /// <summary>
        /// One UdpListener per bound port; the dictionary is also the lock for every read and write
        /// of itself.
        /// </summary>
        private readonly Dictionary<int, UdpListener> udpListeners = new Dictionary<int, UdpListener>();
        private UdpSender udpSender;
        /// <summary>
        /// Kept here as well as on the sender, so the address survives stopping and restarting the
        /// send service.
        /// </summary>
        private IPAddress broadcastAddress = IPAddress.Broadcast;

        private readonly object bufferLocker = new object();

        /// <summary>
        /// null means "not yet known", so the next NetworkAvailable read asks the system again; a
        /// null _ipAddresses works the same way.
        /// </summary>
        private bool? _isNetworkAvailable = default(bool?);
        private IEnumerable<string> _ipAddresses = null;

        protected AbstractNetManager() {
            // These events arrive on system threads. They only drop the caches, and the next
            // property read rebuilds them under bufferLocker.
            NetworkChange.NetworkAddressChanged += (s, args) => ClearNetworkBuffer();
            NetworkChange.NetworkAvailabilityChanged += (s, args) => ClearNetworkBuffer();
        }

        private void ClearNetworkBuffer() {
            lock (bufferLocker) {
                _isNetworkAvailable = default(bool?);
                _ipAddresses = null;
            }
        }

        /// <summary>
        /// Returns false when the listener is already attached to that port. Throws when no
        /// listener service runs on the port, so startUdpListenService must be called first.
        /// </summary>
        public bool registerNetListener(INetListener listener, int port) {
            lock (udpListeners) {
                if (!udpListeners.ContainsKey(port))
                    throw new NotRegisteredException("This listener is not registered!");
                return udpListeners[port].registerNetListener(listener);
            }
        }
        /// <summary>
        /// Drops the data without notice while the send service is not running; otherwise sends it
        /// to BroadcastAddress at the given port.
        /// </summary>
        public void sendUdpBroadcast(byte[] data, int port) {
            if (udpSender != null) {
              udpSender.sendUdpDatagram(data, port);
            }
        }
        public bool deregisterNetListener(INetListener listener, int port) {
            lock (udpListeners) {
                if (!udpListeners.ContainsKey(port))
                    throw new NotRegisteredException("This listener is not registered!");
                return udpListeners[port].deregisterNetListener(listener);
            }
        }

        /// <summary>
        /// The address the UDP broadcasts go to; IPAddress.Broadcast unless a setting names another.
        /// </summary>
        protected IPAddress BroadcastAddress {
            get { return broadcastAddress; }
            set {
                // null restores the default broadcast address; a running sender uses the new
                // target from its next send on.
                broadcastAddress = value ?? IPAddress.Broadcast;
                if (udpSender != null)
                    udpSender.TargetAddress = broadcastAddress;
            }
        }

        public IEnumerable<string> IPAddresses {
            get {
                lock (bufferLocker) {
                    // Taking bufferLocker again inside NetworkAvailable works because C# locks are
                    // reentrant on the same thread.
                    if (!NetworkAvailable)
                        return Enumerable.Empty<string>();
                    if (_ipAddresses == null) {
                        try {
                            _ipAddresses = (from n in NetworkInterface.GetAllNetworkInterfaces()
                                            where n.OperationalStatus == OperationalStatus.Up ||
                                                n.NetworkInterfaceType == NetworkInterfaceType.Loopback
                                            from ip in n.GetIPProperties().UnicastAddresses
                                            let address = ip.Address
                                            where address.AddressFamily == AddressFamily.InterNetwork
                                            select address.ToString()).ToHashSet();
                        } catch (Exception e) {
                            log.Debug("Exception in fetching IP Addresses: {0}", e, e.Message);
                            // Leaving the cache null makes the next read retry the query instead
                            // of remembering the failure.
                            _ipAddresses = null;
                        }
                    }
                    return _ipAddresses.NullToEmpty();
                }
            }
        }

        public string HostName {
            get {
                return Dns.GetHostName();
            }
        }

        /// <summary>
        /// Lazy iterator: the host name and addresses are read when it is enumerated, not when the
        /// property is fetched. The host name always comes first, and "localhost" is added only
        /// when no IPv4 address was found, for example with the network down.
        /// </summary>
        public IEnumerable<string> HostNamesAndIPs {
            get {
                yield return HostName;

                bool anyIp = false;
                foreach (string ip in IPAddresses) {
                    yield return ip;
                    anyIp = true;
                }
                if (!anyIp)
                    yield return "localhost";
            }
        }
        public bool NetworkAvailable {
            get {
                lock (bufferLocker) {
                    if (_isNetworkAvailable.HasValue)
                        return _isNetworkAvailable.Value;
                    // A failed check returns false without caching it, so the next call asks the
                    // system again.
                    try {
                        var isNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();
                        _isNetworkAvailable = isNetworkAvailable;
                        return isNetworkAvailable;
                    } catch (Exception e) {
                        log.Debug("Exception when checking whether Network is available: {0}", e, e.Message);
                        _isNetworkAvailable = default(bool?);
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// True only when no active TCP connection uses the port locally and no TCP or UDP listener
        /// is bound to it; the answer reflects the moment of the call.
        /// </summary>
        public bool IsPortAvailable(int port) {
            IPGlobalProperties ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
            IPEndPoint[] tcpConnInfoArray = ipGlobalProperties.GetActiveTcpListeners();
            IPEndPoint[] udpConnInfoArray = ipGlobalProperties.GetActiveUdpListeners();

            return
                ipGlobalProperties.GetActiveTcpConnections().All(c => c.LocalEndPoint.Port != port) &&
                tcpConnInfoArray.All(c => c.Port != port) &&
                udpConnInfoArray.All(c => c.Port != port);
        }

        protected void startUdpSendService() {
            // The sender starts its thread in its constructor, and the two actions below are
            // picked up on its next cycle.
            udpSender = new UdpSender(this) { TargetAddress = broadcastAddress };
            log.Info("UDP Sender started.");

            // Each action builds a new datagram per cycle, so changes to SystemInfo appear in the
            // next broadcast.
            udpSender.registerAction(() =>
                Pair.Create(NetConstants.NETMANAGER_GUI_UDP_LISTEN_PORT, CreateDatagram())
            );
            udpSender.registerAction(() =>
                Pair.Create(NetConstants.NETMANAGER_KERNEL_UDP_LISTEN_PORT, CreateDatagram())
            );
        }

        public bool startUdpListenService(int listenPort) {
            return startUdpListenService(listenPort, true);
        }

        /// <summary>
        /// With onlyBinary true, listeners get only raw bytes; with false, the listener also tries
        /// to deserialize a UdpDatagram. If the port already has a listener, this returns true and
        /// the existing listener keeps its original onlyBinary mode.
        /// </summary>
        public bool startUdpListenService(int listenPort, bool onlyBinary) {
            lock (udpListeners) {
                if (!udpListeners.ContainsKey(listenPort)) {
                    if (IsPortAvailable(listenPort)) {
                        var listener = new UdpListener(this, listenPort, onlyBinary);
                        log.Info("UDP Listener started on Port {0}", listenPort);
                        udpListeners[listenPort] = listener;
                    } else {
                        log.Warn("Unable to start UDP Listener on Port {0} because Port is in use!", listenPort);
                        return false;
                    }
                }
                return true;
            }
        }

        protected void stopUdpSendService() {
            if (udpSender != null) {
                udpSender.Dispose();
                udpSender = null;
            }
        }
        protected void stopUdpListenServices() {
            lock (udpListeners) {
                // ToList copies the keys because stopUdpListenService removes entries during the
                // loop; the nested lock is reentrant.
                foreach (int port in udpListeners.Keys.ToList())
                    stopUdpListenService(port);
            }
        }

        protected void stopUdpListenService(int listenPort) {
            lock (udpListeners) {
                if (udpListeners.ContainsKey(listenPort)) {
                    // Dispose only flags the listener, and its thread closes the socket shortly
                    // after.
                    udpListeners[listenPort].Dispose();
                    udpListeners.Remove(listenPort);
                }
            }
        }

        #region Datagram Parts

        /// <summary>
        /// Runs on the sender thread each cycle. The tag string lets receivers tell a GUI from a
        /// server; any other system type is sent as "UNKNOWN".
        /// </summary>
        private byte[] CreateDatagram() {
            var si = SystemInfo;

            string info;
            switch (si.Type) {
                case ESystemType.GUI:
                    info = "LUMOS_GUI";
                    break;
                case ESystemType.KERNEL:
                    info = "LUMOS_SERVER";
                    break;
                case ESystemType.UNKNOWN:
                default:
                    info = "UNKNOWN";
                    break;
            }

            var datagram = new UdpDatagram(info, si, null);
            
            using (var ms = new MemoryStream()) {
                var formatter = new BinaryFormatter();
                // On the receiving side, deserialization succeeds only for the types that
                // UdpListener's DatagramBinder accepts.
                formatter.Serialize(ms, datagram);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Read again for every datagram; each subclass decides what the system reports about
        /// itself.
        /// </summary>
        protected abstract LumosSystemInfo SystemInfo {
            get;
        }

        #endregion
    }
}
