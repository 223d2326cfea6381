/*
 * Owns an unbound, broadcast-enabled UdpClient and a background thread. About every 10 seconds,
 * while the network manager reports the network available, the thread calls each registered action
 * and sends the returned bytes to TargetAddress at the returned port. sendUdpDatagram sends one
 * packet at once on the same client, and the senderActions lock keeps it from overlapping the
 * periodic sends. Dispose flags the thread, which closes the client when it exits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Kernel.Log;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Net {
    public class UdpSender : IDisposable {

        private readonly UdpClient sender;
        private readonly Thread senderThread;
        private readonly INetManager parentNetManager;
        private readonly List<Func<Pair<int, byte[]>>> senderActions = new List<Func<Pair<int, byte[]>>>();

        public UdpSender(INetManager parent) {
            parentNetManager = parent;
            sender = new UdpClient();
            sender.EnableBroadcast = true;

            senderThread = new Thread(senderThreadRun);
            senderThread.IsBackground = true;
            senderThread.Name = "UdpSender";
            senderThread.Start();
        }

        /// <summary>
        /// Where the datagrams go; the net manager sets it from its broadcast address setting.
        /// </summary>
        public IPAddress TargetAddress { get; set; } = IPAddress.Broadcast;

        public bool IsDisposed {
            get;
            private set;
        }

        public void registerAction(Func<Pair<int, byte[]>> action) {
            if (IsDisposed)
                throw new ObjectDisposedException(string.Empty);
            lock (senderActions) {
                senderActions.Add(action);
            }
        }

        public void deregisterAction(Func<Pair<int, byte[]>> action) {
            if (IsDisposed)
                throw new ObjectDisposedException(string.Empty);
            lock (senderActions) {
                senderActions.Remove(action);
            }
        }

        public void sendUdpDatagram(byte[] data, int port) {
            if (IsDisposed)
                throw new ObjectDisposedException(string.Empty);
            lock (senderActions) {
                // Socket errors propagate to the caller here, unlike the periodic sends, which
                // swallow them.
                sender.Send(data, data.Length, new IPEndPoint(TargetAddress, port));
            }
        }

        private void senderThreadRun() {
            // The wait between cycles is 100 sleeps of 100 ms, so Dispose ends the loop within
            // about 100 ms instead of up to 10 s.
            while (!IsDisposed) {
                if (parentNetManager.NetworkAvailable) {
                    lock (senderActions) {
                        // An action that throws becomes null and is skipped like one that returns
                        // null; a failed send is ignored so the remaining actions still run.
                        foreach (var pair in senderActions.Select(c => { try { return c(); } catch { return null; } }).NotNull()) {
                            try {
                                sender.Send(pair.Right, pair.Right.Length, new IPEndPoint(TargetAddress, pair.Left));
                            } catch {
                            }
                        }
                    }
                }

                //send every 10 seconds
                for (int i = 0; i < 100 && !IsDisposed; ++i)
                    Thread.Sleep(100);
            }

            try {
                sender.Close();
            } catch {
            }
            try {
                sender.Dispose();
            } catch {
            }
        }

        public void Dispose() {
            // Clearing under the lock waits for any send cycle in progress to finish.
            IsDisposed = true;
            lock (senderActions) {
                senderActions.Clear();
            }
        }
    }
}
