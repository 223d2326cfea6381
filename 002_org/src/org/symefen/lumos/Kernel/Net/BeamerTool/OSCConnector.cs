/*
 * Sends and receives string commands with optional binary payloads over UDP, using the manager's
 * broadcast sender and a listener on recvPort. An outgoing packet is the UTF-8 text, then a 255
 * byte, then the payload. An incoming packet is split at its first 255 byte and raised through
 * NewCommandData.
 */
#region Using

using System;
using System.Text;
using LumosLIB.Kernel.Log;
using org.symefen.lumos.Kernel.Exceptions;

#endregion

namespace org.symefen.lumos.Kernel.Net.BeamerTool
{
    public class OSCConnector : IDisposable, INetListener
    {
        private static readonly ILumosLog log = LumosLogger.getInstance(typeof(OSCConnector));

        private readonly INetManager manager;
        private readonly UTF8Encoding encoder;
        private readonly int recvPort;
        private readonly int sendPort;

        public void Dispose()
        {
            Shutdown();
        }

        public OSCConnector(int sendPort, int recvPort, INetManager manager)
        {
            this.recvPort = recvPort;
            this.sendPort = sendPort;
            this.manager = manager;
            // This also returns true when the manager already serves the port, so several
            // connectors can share one listener.
            if (manager.startUdpListenService(recvPort, true))
            {
                manager.registerNetListener(this, recvPort);
            }
            else
            {
                log.Error("Unable to Bind Port: {0}", recvPort);
            }
            encoder = new UTF8Encoding();
        }

        /// <summary>
        /// UTF-8 never produces byte 255, so it marks the end of the text without ambiguity.
        /// Example: 10 text bytes and a 3-byte payload give a 14-byte packet with 255 at index 10.
        /// An empty payload sends the text alone, with no separator.
        /// </summary>
        private void SendBytes(string sendString, byte[] data)
        {
            byte[] send = encoder.GetBytes(sendString);
            if (data.Length != 0)
            {
                byte[] sendRaw = new byte[send.Length + data.Length + 1];
                Buffer.BlockCopy(send, 0, sendRaw, 0, send.Length);
                sendRaw[send.Length] = 255;
                Buffer.BlockCopy(data, 0, sendRaw, send.Length + 1, data.Length);

                manager.sendUdpBroadcast(sendRaw, sendPort);
            }
            else
            {
                manager.sendUdpBroadcast(send, sendPort);
            }
        }

        public void SendString(string sendString, byte[] raw)
        {
            // Every command gets the fixed path prefix before it is sent.
            this.SendBytes("/BrisaBex/BeamerTool" + sendString, raw);
        }

        public void SendString(string sendString)
        {
            this.SendString(sendString, new byte[] { });
        }

        public event OSCConnectorNewCommand NewCommandData;

        /// <summary>
        /// Runs on the listener's thread. Example: a 14-byte packet with 255 at index 10 gives text
        /// from bytes 0 to 9 and a 3-byte payload. Without a 255 byte, the whole packet is text and
        /// the payload is empty.
        /// </summary>
        public void UdpBytesReceived(byte[] recvData)
        {
            byte[] recvRaw = new byte[] { };


            bool stop = false;
            int end = recvData.Length;
            for (int i = 0; i < recvData.Length; i++)
            {
                if (recvData[i] == 255 && !stop)
                {
                    end = i;
                    recvRaw = new byte[recvData.Length - end - 1];
                    Buffer.BlockCopy(recvData, i + 1, recvRaw, 0, recvData.Length - i - 1);
                    stop = true;
                }
            }
            string recv = encoder.GetString(recvData, 0, end);

            if (NewCommandData != null)
                NewCommandData.Invoke(this, recv, recvRaw);

        }

        public void UdpDatagramReceived(UdpDatagram dgram) {
        }

        public void Shutdown()
        {
            this.NewCommandData = null;
            try
            {
                // Thrown when no listener runs on recvPort, for example after the constructor
                // failed to bind it, and ignored here.
                manager.deregisterNetListener(this, recvPort);
            }
            catch (NotRegisteredException)
            { }
        }
    }
}
