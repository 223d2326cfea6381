/*
 * Tests NetManager and OSCConnector over loopback UDP. A module initializer writes the test
 * profile's application settings before any kernel starts, so broadcasts go to 127.0.0.1. Tests
 * start kernels with or without "-nonetwork" and open a listen service on a free port. They
 * register a CollectingListener, whose blocking queues let assertions wait for arrivals with a
 * timeout. They also send datagrams through SendToLoopback. Further tests cover the presence
 * datagram, silence without network, registration without a listen service, and OSC text with a
 * raw byte tail.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using org.symefen.lumos.Kernel.Main;
using org.symefen.lumos.Kernel.Net;
using org.symefen.lumos.Kernel.Net.BeamerTool;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Settings;
using Xunit;

namespace Kernel.Tests.Net
{
    /// <summary>
    /// Before any test starts a kernel, the test profile's application settings point the net
    /// manager's broadcasts at 127.0.0.1, so no test run sends elsewhere.
    /// </summary>
    internal static class LoopbackBroadcastSetting
    {
        /// <summary>
        /// Runs once when the test assembly loads, before any test code.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            // The kernel profile's Config directory under the test profile's home.
            string dir = Path.Combine(TestProfile.ConfigHome, FileDatasourceConstants.LUMOS_PROFILE_PATH_BASE,
                FileDatasourceConstants.LUMOS_PROFILE_PATH_KERNEL, "Config");
            Directory.CreateDirectory(dir);
            // Overwrites the application settings file with a tree that holds only the broadcast
            // address setting, valued 127.0.0.1.
            File.WriteAllText(Path.Combine(dir, SettingsManager.APPLICATION_SETTINGS_RESOURCE),
                "<ManagedTreeData Version=\"1\"><TreeItem Name=\"Settings\"><TreeItem Name=\"" + LumosSettings.NET_BROADCAST_ADDRESS +
                "\"><Attribute Name=\"Value\" Type=\"Primitive\" ValueType=\"String\" Value=\"127.0.0.1\" /></TreeItem></TreeItem></ManagedTreeData>");
        }
    }

    /// <summary>
    /// Collects what a registered net listener receives.
    /// </summary>
    public class CollectingListener : INetListener
    {
        /// <summary>
        /// Raw bytes of every datagram received, and separately each datagram that could be built
        /// as a UdpDatagram.
        /// </summary>
        public readonly BlockingCollection<byte[]> Bytes = new BlockingCollection<byte[]>();
        public readonly BlockingCollection<UdpDatagram> Datagrams = new BlockingCollection<UdpDatagram>();
        public void UdpBytesReceived(byte[] bytes) => Bytes.Add(bytes);
        public void UdpDatagramReceived(UdpDatagram dgram) => Datagrams.Add(dgram);
    }

    public class NetTests
    {
        /// <summary>
        /// Binding port 0 lets the OS pick a free port; the socket is released before the port
        /// number is returned.
        /// </summary>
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
                // A listen service must run on the port before a listener can register there.
                Assert.True(net.startUdpListenService(port, false));
                var listener = new CollectingListener();
                Assert.True(net.registerNetListener(listener, port));

                byte[] data;
                using (var ms = new MemoryStream())
                {
                    // Serializes a UdpDatagram with BinaryFormatter into the bytes the listener
                    // receives.
                    new BinaryFormatter().Serialize(ms, new UdpDatagram("LUMOS_SERVER", kernel.SystemInfo));
                    data = ms.ToArray();
                }
                SendToLoopback(data, port);
                Assert.True(listener.Bytes.TryTake(out var bytes, 5000));
                Assert.Equal(data, bytes);
                Assert.True(listener.Datagrams.TryTake(out var dgram, 5000));
                Assert.Equal("LUMOS_SERVER", dgram.Info);

                // a datagram carrying a type that a UdpDatagram is not made of is not built; its bytes still arrive
                using (var ms = new MemoryStream())
                {
                    // The extra List<int> argument makes a datagram that the listener does not
                    // build into a UdpDatagram.
                    new BinaryFormatter().Serialize(ms, new UdpDatagram("LUMOS_SERVER", kernel.SystemInfo, new System.Collections.Generic.List<int> { 1 }));
                    SendToLoopback(ms.ToArray(), port);
                }
                Assert.True(listener.Bytes.TryTake(out bytes, 5000));
                // A one-second wait shows that no datagram was built from those bytes.
                Assert.False(listener.Datagrams.TryTake(out dgram, 1000));

                Assert.True(net.deregisterNetListener(listener, port));
                SendToLoopback(data, port);
                // After deregistering, the listener receives nothing more.
                Assert.False(listener.Bytes.TryTake(out bytes, 1000));
            }
            finally
            {
                kernel.Stop();
            }
        }

        private static T Deserialize<T>(byte[] data)
        {
            using (var ms = new MemoryStream(data))
                return (T)new BinaryFormatter().Deserialize(ms);
        }

        [Fact]
        public void ServiceSendsPresenceAndBroadcastsToTheSettingsAddress()
        {
            // bound to 127.0.0.1, this socket gets only datagrams sent to 127.0.0.1 (no broadcasts)
            using (var presence = new UdpClient(new IPEndPoint(IPAddress.Loopback, NetConstants.NETMANAGER_KERNEL_UDP_LISTEN_PORT)))
            using (var other = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var kernel = new KernelRunManager();
                // Started without "-nonetwork", so the net manager sends.
                Assert.True(kernel.Start());
                try
                {
                    // Confirms the kernel read the broadcast address written by the module
                    // initializer.
                    Assert.Equal("127.0.0.1", SettingsManager.getInstance().getSetting<string>(ESettingsType.APPLICATION, LumosSettings.NET_BROADCAST_ADDRESS));
                    int port = ((IPEndPoint)other.Client.LocalEndPoint).Port;
                    NetManager.getInstance().sendUdpBroadcast(new byte[] { 1, 2, 3 }, port);
                    other.Client.ReceiveTimeout = 5000;
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    Assert.Equal(new byte[] { 1, 2, 3 }, other.Receive(ref from));

                    // sent every 10 s
                    presence.Client.ReceiveTimeout = 12000;
                    // The 12 s timeout is longer than the 10 s interval.
                    var dgram = Deserialize<UdpDatagram>(presence.Receive(ref from));
                    Assert.Equal("LUMOS_SERVER", dgram.Info);
                    // The presence datagram carries this machine's host name.
                    Assert.Equal(Environment.MachineName, dgram.SystemInfo.HostName);
                }
                finally
                {
                    kernel.Stop();
                }
            }
        }

        [Fact]
        public void WithNoNetworkNothingIsSent()
        {
            // Bound to all addresses, this socket would also receive broadcasts and loopback
            // datagrams on the kernel port.
            using (var any = new UdpClient(new IPEndPoint(IPAddress.Any, NetConstants.NETMANAGER_KERNEL_UDP_LISTEN_PORT)))
            {
                var kernel = new KernelRunManager();
                kernel.ParseRunParameters("-nonetwork");
                Assert.True(kernel.Start());
                try
                {
                    NetManager.getInstance().sendUdpBroadcast(new byte[] { 1 }, NetConstants.NETMANAGER_KERNEL_UDP_LISTEN_PORT);
                    // 11 s exceeds the 10 s presence interval, so a presence datagram would arrive
                    // if one were sent.
                    any.Client.ReceiveTimeout = 11000;
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    // The receive times out with a SocketException because nothing arrived.
                    Assert.Throws<SocketException>(() => any.Receive(ref from));
                }
                finally
                {
                    kernel.Stop();
                }
            }
        }

        [Fact]
        public void RegisteringOnAPortWithoutListenServiceThrows()
        {
            // No listen service runs on a freshly chosen port, so registration throws.
            Assert.Throws<org.symefen.lumos.Kernel.Exceptions.NotRegisteredException>(
                () => NetManager.getInstance().registerNetListener(new CollectingListener(), FreePort()));
        }

        [Fact]
        public void IPAddressesIncludeLoopback()
        {
            // Loopback is expected among the host's addresses.
            Assert.Contains("127.0.0.1", NetManager.getInstance().IPAddresses);
        }

        [Fact]
        public void OscConnectorRaisesNewCommandDataAndSendsStringsToTheSettingsAddress()
        {
            var kernel = new KernelRunManager();
            Assert.True(kernel.Start());
            try
            {
                int port = FreePort();
                var received = new BlockingCollection<Tuple<string, byte[]>>();
                using (var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                using (var osc = new OSCConnector(((IPEndPoint)peer.Client.LocalEndPoint).Port, port, NetManager.getInstance()))
                {
                    osc.NewCommandData += (s, text, raw) => received.Add(Tuple.Create(text, raw));

                    SendToLoopback(Encoding.UTF8.GetBytes("go 1"), port);
                    Assert.True(received.TryTake(out var plain, 5000));
                    Assert.Equal("go 1", plain.Item1);
                    // Text without a 255 byte gives an empty raw part.
                    Assert.Empty(plain.Item2);

                    // The first 255 byte ends the text: "go 1" is the text and 7, 255, 9 is the
                    // raw part, so a later 255 stays in the raw bytes.
                    SendToLoopback(new byte[] { (byte)'g', (byte)'o', (byte)' ', (byte)'1', 255, 7, 255, 9 }, port);
                    Assert.True(received.TryTake(out var withRaw, 5000));
                    Assert.Equal("go 1", withRaw.Item1);
                    Assert.Equal(new byte[] { 7, 255, 9 }, withRaw.Item2);

                    peer.Client.ReceiveTimeout = 5000;
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    osc.SendString(" go 1");
                    // Outgoing strings are prefixed with "/BrisaBex/BeamerTool", and the leading
                    // space of " go 1" separates the two.
                    Assert.Equal("/BrisaBex/BeamerTool go 1", Encoding.UTF8.GetString(peer.Receive(ref from)));
                    osc.SendString(" go 2", new byte[] { 5 });
                    // Raw bytes are sent after the text with a 255 separator, the same layout the
                    // connector reads.
                    Assert.Equal(Encoding.UTF8.GetBytes("/BrisaBex/BeamerTool go 2").Concat(new byte[] { 255, 5 }), peer.Receive(ref from));
                }
            }
            finally
            {
                kernel.Stop();
            }
        }
    }
}
