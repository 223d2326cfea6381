/*
 * Owns one UDP socket bound to a port and a background thread that polls it and hands each
 * datagram to the registered INetListener objects. Every datagram goes to UdpBytesReceived. When
 * onlyBinary is false, the thread also tries to deserialize the datagram through a type-limiting
 * binder and passes any UdpDatagram to UdpDatagramReceived. Dispose only sets a flag; the thread
 * sees it, leaves its loop and closes the socket itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Kernel.Log;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LumosLIB.Tools;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using org.symefen.lumos.Kernel.Run;

namespace org.symefen.lumos.Kernel.Net {
    public class UdpListener : IDisposable {

        private static readonly ILumosLog log = LumosLogger.getInstance(typeof(UdpListener));

        private readonly int listenerPort;

        private readonly UdpClient listener;
        private readonly Thread listenerThread;
        private readonly INetManager parentNetManager;
        private readonly bool onlyBinary;
        private readonly List<INetListener> listeners = new List<INetListener>();

        public UdpListener(INetManager parent, int listenPort, bool onlyBinary) {
            this.onlyBinary = onlyBinary;
            parentNetManager = parent;
            listenerPort = listenPort;
            // The port is bound here, so a port already in use makes the constructor throw; the
            // manager checks IsPortAvailable before creating a listener.
            listener = new UdpClient(listenPort, AddressFamily.InterNetwork);
            listener.EnableBroadcast = true;

            listenerThread = new Thread(listenerThreadRun);
            // A background thread does not keep the process alive.
            listenerThread.IsBackground = true;
            listenerThread.Name = "UdpListener-" + listenerPort;
            listenerThread.Start();
        }

        public bool IsDisposed {
            get;
            private set;
        }

        /// <summary>
        /// Returns false for a listener that is already in the list, so each listener gets every
        /// datagram once.
        /// </summary>
        public bool registerNetListener(INetListener listener) {
            if (IsDisposed)
                throw new ObjectDisposedException(string.Empty);
            lock (listeners) {
                if (listeners.Contains(listener))
                    return false;
                listeners.Add(listener);
                return true;
            }
        }
        public bool deregisterNetListener(INetListener listener) {
            if (IsDisposed)
                throw new ObjectDisposedException(string.Empty);
            lock (listeners) {
                return listeners.Remove(listener);
            }
        }

        /// <summary>
        /// The socket is not closed here. The polling thread closes it when its loop next checks
        /// IsDisposed, after any pending datagrams are drained.
        /// </summary>
        public void Dispose() {
            IsDisposed = true;
            lock (listeners) {
                listeners.Clear();
            }
        }

        private void listenerThreadRun() {

            // Receive overwrites endPoint with the sender's address, which is not used further.
            var endPoint = new IPEndPoint(IPAddress.Any, 0);
            var formatter = new BinaryFormatter { Binder = new DatagramBinder() };
            while (!IsDisposed) {
                // Drains all queued datagrams before sleeping; the 10 ms sleep keeps the idle loop
                // from spinning.
                while (listener.Available > 0) {
                    //in this block UDP Datagrams are received and distributed
                    byte[] data = listener.Receive(ref endPoint);

                    // Raw delivery always comes first, even for packets that later deserialize
                    // into a UdpDatagram.
                    processUdpBytes(data);

                    if (!onlyBinary) {
                        using (var ms = data.ToMS()) {
                            object inst;
                            try {
                                inst = formatter.Deserialize(ms);
                            } catch(Exception e) {
                                // Packets that are not serialized datagrams, such as plain command
                                // strings, end up here and are only logged.
                                log.Debug("Unable to deserialize Data.", e);
                                inst = null;
                            }
                            if (inst is UdpDatagram)
                                processUdpDatagram((UdpDatagram)inst);
                        }
                    }
                }
                Thread.Sleep(10);
            }

            try {
                listener.Close();
            } catch {
            }
            try {
                listener.Dispose();
            } catch {
            }
        }

        /// <summary>
        /// Datagrams come from any host on the network, so the formatter may build only the types
        /// that a UdpDatagram is made of; any other type fails the deserialization.
        /// </summary>
        private sealed class DatagramBinder : SerializationBinder {
            private static readonly Type[] allowedTypes = {
                typeof(UdpDatagram), typeof(LumosSystemInfo), typeof(LumosProgrammName), typeof(LumosVersion),
                typeof(ESystemType), typeof(string[]), typeof(DateTime?)
            };

            public override Type BindToType(string assemblyName, string typeName) {
                // The assembly name is ignored; only the full type name has to match.
                Type type = allowedTypes.FirstOrDefault(c => c.FullName == typeName);
                if (type == null)
                    throw new SerializationException("Type not allowed in a UdpDatagram: " + typeName);
                return type;
            }
        }

        protected void processUdpDatagram(UdpDatagram dgram) {
            lock (listeners) {
                // The ToArray snapshot lets a callback deregister itself without breaking the
                // loop. The lock is held during callbacks, so registration from other threads
                // waits. Each listener's exception is caught, so the others still get the
                // datagram.
                foreach (var lis in listeners.ToArray()) {
                    try {
                        lis.UdpDatagramReceived(dgram);
                    } catch (Exception e) {
                        log.Debug("Exception in Listener {0} when processing UdpDatagram: {1}", e, lis, e.Message);
                    }
                }
            }
        }

        protected void processUdpBytes(byte[] data) {
            lock (listeners) {
                // Same snapshot, lock and per-listener catch as processUdpDatagram.
                foreach (var lis in listeners.ToArray()) {
                    try {
                        lis.UdpBytesReceived(data);
                    } catch (Exception e) {
                        log.Debug("Exception in Listener {0} when processing UdpBytes: {1}", e, lis, e.Message);
                    }
                }
            }
        }
    }
}
