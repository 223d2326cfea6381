using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using org.symefen.lumos.Kernel.Main;
using org.symefen.lumos.Kernel.Net;
using org.symefen.lumos.Kernel.Net.BeamerTool;
using org.symefen.lumos.Kernel.Run;
using Xunit;

namespace Kernel.Tests.Net
{
    /// <summary>
    /// Collects what a registered net listener receives.
    /// </summary>
    public class CollectingListener : INetListener
    {
        public readonly BlockingCollection<byte[]> Bytes = new BlockingCollection<byte[]>();
        public readonly BlockingCollection<UdpDatagram> Datagrams = new BlockingCollection<UdpDatagram>();
        public void UdpBytesReceived(byte[] bytes) => Bytes.Add(bytes);
        public void UdpDatagramReceived(UdpDatagram dgram) => Datagrams.Add(dgram);
    }

    public class NetTests
    {
        internal static int FreePort()
        {
            using (var c = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                return ((IPEndPoint)c.Client.LocalEndPoint).Port;
        }

        internal static void SendToLoopback(byte[] data, int port)
        {
            using (var c = new UdpClient())
                c.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, port));
        }

        [Fact]
        public void DatagramOnLoopbackReachesRegisteredListenerUntilDeregistered()
        {
            var kernel = new KernelRunManager();
            kernel.ParseRunParameters("-nonetwork");
            Assert.True(kernel.Start());
            try
            {
                var net = NetManager.getInstance();
                int port = FreePort();
                Assert.True(net.startUdpListenService(port, false));
                var listener = new CollectingListener();
                Assert.True(net.registerNetListener(listener, port));

                byte[] data;
                using (var ms = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(ms, new UdpDatagram("LUMOS_SERVER", kernel.SystemInfo));
                    data = ms.ToArray();
                }
                SendToLoopback(data, port);
                Assert.True(listener.Bytes.TryTake(out var bytes, 5000));
                Assert.Equal(data, bytes);
                Assert.True(listener.Datagrams.TryTake(out var dgram, 5000));
                Assert.Equal("LUMOS_SERVER", dgram.Info);

                Assert.True(net.deregisterNetListener(listener, port));
                SendToLoopback(data, port);
                Assert.False(listener.Bytes.TryTake(out bytes, 1000));
            }
            finally
            {
                kernel.Stop();
            }
        }

        [Fact]
        public void RegisteringOnAPortWithoutListenServiceThrows()
        {
            Assert.Throws<org.symefen.lumos.Kernel.Exceptions.NotRegisteredException>(
                () => NetManager.getInstance().registerNetListener(new CollectingListener(), FreePort()));
        }

        [Fact]
        public void IPAddressesIncludeLoopback()
        {
            Assert.Contains("127.0.0.1", NetManager.getInstance().IPAddresses);
        }

        [Fact]
        public void OscConnectorRaisesNewCommandDataWithTextAndRawPart()
        {
            var kernel = new KernelRunManager();
            kernel.ParseRunParameters("-nonetwork");
            Assert.True(kernel.Start());
            try
            {
                int port = FreePort();
                var received = new BlockingCollection<Tuple<string, byte[]>>();
                using (var osc = new OSCConnector(FreePort(), port, NetManager.getInstance()))
                {
                    osc.NewCommandData += (s, text, raw) => received.Add(Tuple.Create(text, raw));

                    SendToLoopback(Encoding.UTF8.GetBytes("go 1"), port);
                    Assert.True(received.TryTake(out var plain, 5000));
                    Assert.Equal("go 1", plain.Item1);
                    Assert.Empty(plain.Item2);

                    SendToLoopback(new byte[] { (byte)'g', (byte)'o', (byte)' ', (byte)'1', 255, 7, 255, 9 }, port);
                    Assert.True(received.TryTake(out var withRaw, 5000));
                    Assert.Equal("go 1", withRaw.Item1);
                    Assert.Equal(new byte[] { 7, 255, 9 }, withRaw.Item2);
                }
            }
            finally
            {
                kernel.Stop();
            }
        }
    }
}
