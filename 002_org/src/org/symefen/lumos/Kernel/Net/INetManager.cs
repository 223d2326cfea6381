using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Net {
    /// <summary>
    /// This is the network service for UDP broadcast sending and per-port listener registration.
    /// </summary>
    public interface INetManager {
        /// <summary>
        /// The data is sent as a UDP broadcast to the given port on the local networks.
        /// </summary>
        void sendUdpBroadcast(byte[] data, int port);

        /// <summary>
        /// Starts the service and listens to all incommming datagrams
        /// </summary>
        /// <param name="listenPort"></param>
        /// <returns></returns>
        bool startUdpListenService(int listenPort);

        /// <summary>
        /// Starts the service and listens to all incommming datagrams
        /// </summary>
        /// <param name="listenPort"></param>
        /// <param name="onlyBinary"></param>
        /// <returns></returns>
        bool startUdpListenService(int listenPort, bool onlyBinary);

        /// <summary>
        /// Register a new listener on a specified port
        /// </summary>
        /// <param name="listener"></param>
        /// <param name="port"></param>
        /// <returns>true, if it has been registered, false if this listener has already been registered before</returns>
        bool registerNetListener(INetListener listener, int port);

        /// <summary>
        /// Deregisters a listener on a specified port
        /// </summary>
        /// <param name="listener"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        bool deregisterNetListener(INetListener listener, int port);

        /// <summary>
        /// Returns all local IP addresses, including 127.0.0.1
        /// </summary>
        IEnumerable<string> IPAddresses { get; }

        /// <summary>
        /// Returns the hostnames and all local IP addresses, including 127.0.0.1
        /// </summary>
        IEnumerable<string> HostNamesAndIPs { get; }

        /// <summary>
        /// Check this before sending or listening, because the calls above rely on a working
        /// network.
        /// </summary>
        bool NetworkAvailable { get; }

        string HostName { get; }

        /// <summary>
        /// Use this to test whether a port is free before starting a listen service on it.
        /// </summary>
        bool IsPortAvailable(int port);
    }
}
