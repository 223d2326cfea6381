/*
 * Runs PluginManager against the loopback DMX plug-in inside kernel runs. It checks saved
 * interface settings, DMX output and input, heartbeat restarts, RDM discovery and offline generic
 * interfaces. Helpers add a loopback interface by vendor and serial, read back a port's output
 * bytes, build test universes and poll for conditions that change asynchronously. Each test gets a
 * new class instance, and the constructor deletes every saved DMXInterfaceConfig.xml. Some state
 * lives outside the config file: the global heartbeat setting and the plug-in's static Connected
 * field. Tests that change these put them back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.DMX;
using org.symefen.lumos.Kernel.Input;
using org.symefen.lumos.Kernel.Input.v2;
using org.symefen.lumos.Kernel.Plugin;
using org.symefen.lumos.Kernel.Settings;
using Xunit;

namespace Kernel.Tests.DMX
{
    /// <summary>
    /// The plugin manager in the started kernel, with the loopback plug-in from the Plugins folder.
    /// Each test starts without a saved DMXInterfaceConfig.xml.
    /// </summary>
    public class PluginManagerTests
    {
        /// <summary>
        /// Interface ID that AddLoopback returns for serial 0001, as
        /// InterfaceStateIsSavedAndComesBackAfterARestart asserts.
        /// </summary>
        private const string ID = "LOOPBACK#0001";

        public PluginManagerTests()
        {
            // The search covers every subfolder, so a config saved under any profile path is gone
            // before the test starts.
            foreach (string f in ConfigFiles()) File.Delete(f);
        }

        private static string[] ConfigFiles() =>
            Directory.GetFiles(TestProfile.ConfigHome, "DMXInterfaceConfig.xml", SearchOption.AllDirectories);

        private static PluginManager PM => PluginManager.getInstance();

        private static string AddLoopback(string serial = "0001")
        {
            // Single throws unless exactly one available loopback interface has this serial.
            var meta = PM.AvailableInterfaces.Select(c => c.Metadata).Single(c => c.VendorID == "LOOPBACK" && c.SerialNr == serial);
            return PM.AddNewInterface(meta).Metadata.InterfaceID;
        }

        /// <summary>
        /// The loopback exposes each port's last output frame as the interface parameter "Out" plus
        /// the port number.
        /// </summary>
        private static byte[] Out(string id, int port) => (byte[]) PM.GetInterfaceParameter(id, "Out" + port);

        private static byte[] Universe(int seed)
        {
            // Index 0 is never written, so channel a sits at index a. Each value is a*seed,
            // truncated to a byte: with seed 7, channel 40 gives 280, stored as 24.
            var u = new byte[LumosConstants.MAX_DMX_OUT_CHANNEL + 1];
            for (int a = 1; a < u.Length; a++) u[a] = (byte) (a * seed);
            return u;
        }

        private static void Eventually(Func<bool> condition, int ms = 3000)
        {
            var sw = Stopwatch.StartNew();
            while (!condition() && sw.ElapsedMilliseconds < ms) Thread.Sleep(20);
            // The condition is checked once more, so a condition that turns true right at the
            // deadline still passes.
            Assert.True(condition());
        }

        private static void SetLoopbackConnected(bool connected)
        {
            // The plug-in assembly is found by name among the loaded assemblies. Its factory's
            // static Connected field is set by reflection and affects every later kernel run in
            // this process.
            AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "LoopbackDMX")
                .GetType("LoopbackDMX.LoopbackDMXInterfaceFactory").GetField("Connected").SetValue(null, connected);
        }

        [Fact]
        public void LoopbackFactoryIsFoundInThePluginsFolder()
        {
            using (new KernelRun())
            {
                Assert.True(PM.IsInitialized);
                Assert.True(PM.IsPluginEnabled("LOOPBACK"));
                Assert.Contains(PM.AvailableInterfaces, c => c.Metadata.InterfaceID == ID);
                Assembly plugin = AppDomain.CurrentDomain.GetAssemblies().Single(a => a.GetName().Name == "LoopbackDMX");
                // The plug-in must have been loaded from a folder named Plugins.
                Assert.Equal("Plugins", Path.GetFileName(Path.GetDirectoryName(plugin.Location)));
            }
        }

        [Fact]
        public void InterfaceStateIsSavedAndComesBackAfterARestart()
        {
            using (new KernelRun())
            {
                Assert.Equal(ID, AddLoopback());
                Assert.Equal(EEnableResult.OK, PM.SetEnabled(ID, true));
                Assert.Equal(EEnableResult.OK, PM.SetOutputState(ID, 0, true));
                // Port 0 gets output address 2.1, which the second run reads back as "2.1".
                Assert.True(PM.SetDMXOutAddress(ID, 0, DMXAddress.FromStringSingle("2.1")));
                Assert.True(PM.SetComment(ID, 0, "Front truss"));
                Assert.True(PM.SetInterfaceParameter(ID, "Responders", "02B0:00000001"));
            }
            // The first run ends here, and exactly one config file now exists and names the
            // interface.
            Assert.Contains(ID, File.ReadAllText(ConfigFiles().Single()));

            using (new KernelRun())
            {
                Assert.True(PM.GetEnabled(ID));
                // Port 0 comes back switched on and port 1 stays off.
                Assert.Equal(new[] { true, false }, PM.GetOutputStates(ID, 0, 1));
                Assert.Equal("2.1", PM.GetDMXOutAddress(ID, 0).ToString());
                Assert.Equal("Front truss", PM.GetComment(ID, 0));
                Assert.Equal("02B0:00000001", PM.GetInterfaceParameter(ID, "Responders"));
                // After this delete, the third run must not list the interface as used.
                Assert.True(PM.DeleteInterface(ID));
            }

            using (new KernelRun())
            {
                Assert.DoesNotContain(PM.UsedInterfaces, c => c.Metadata.InterfaceID == ID);
            }
        }

        [Fact]
        public void DMXOutputReachesEachEnabledPortAtItsAddress()
        {
            using (new KernelRun())
            {
                string id = AddLoopback();
                PM.SetEnabled(id, true);
                PM.SetOutputState(id, 0, true);
                // Port 0 outputs universe 2 (flat 513-1024). Port 1 has address 1.1, but its
                // output was never switched on.
                PM.SetDMXOutAddress(id, 0, DMXAddress.FromStringSingle("2.1"));
                PM.SetDMXOutAddress(id, 1, DMXAddress.FromStringSingle("1.1"));

                byte[] u = Universe(7);
                PM.SendDMXValues(new UniverseEnumeratorFactory(u, Enumerable.Range(1, 1024)));
                // Port 0 holds channels 513 to 1024, one byte for each of its 512 slots.
                Assert.Equal(u.Skip(513).Take(512), Out(id, 0));
                // Port 1 sends nothing, since its output is off.
                Assert.All(Out(id, 1), v => Assert.Equal(0, v));

                // Only the changed values are sent; the port keeps the others.
                byte[] next = (byte[]) u.Clone();
                // Channel 5 is in universe 1, so port 0 is unaffected by it. Channels 600, 601 and
                // 1024 fall on port 0 slots 88, 89 and 512.
                next[5] = 9; next[600] = 1; next[601] = 2; next[1024] = 3;
                PM.SendDMXValues(new UniverseEnumeratorFactory(next, new[] { 5, 600, 601, 1024 }));
                Assert.Equal(next.Skip(513).Take(512), Out(id, 0));

                // Nothing changed: nothing sent; SendAllDMXValues then sends the whole universe.
                byte[] third = Universe(3);
                PM.SendDMXValues(new UniverseEnumeratorFactory(third, new int[0]));
                // The empty change list leaves port 0 showing next, even though the factory now
                // holds third.
                Assert.Equal(next.Skip(513).Take(512), Out(id, 0));
                PM.SendAllDMXValues();
                // SendAllDMXValues resends the whole universe from the last factory given, which
                // is third.
                Assert.Equal(third.Skip(513).Take(512), Out(id, 0));
                Assert.All(Out(id, 1), v => Assert.Equal(0, v));
            }
        }

        [Fact]
        public void DMXInputLandsInTheDMXInUniverseAndItsInputSources()
        {
            using (new KernelRun())
            {
                string id = AddLoopback();
                PM.SetEnabled(id, true);
                PM.SetOutputState(id, 0, true);
                // Port 2 can take input while port 0 outputs, and the test reads it back through
                // the loopback.
                Assert.Equal(EEnableResult.OK, PM.SetInputState(id, 2, true));
                PM.SetDMXInAddress(id, 2, DMXAddress.FromStringSingle("2.1"));
                // FullInUniverse is non-public, so it is read by reflection on
                // AbstractPluginManager. The delegate re-reads the property on each call.
                Func<byte[]> fullIn = () => (byte[]) typeof(AbstractPluginManager)
                    .GetProperty("FullInUniverse", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PM);

                // Flat address 520 is universe 2, channel 8, which is port slot 8 when the input
                // address is 2.1.
                var source = InputManager.getInstance().RegisteredSources.OfType<DMXInInputSource>().Single(c => c.DMXInAddress == 520);
                var produced = new List<object>();
                source.ValueProduced += (o, e) => produced.Add(e.NewValue);

                byte[] u = Universe(5);
                PM.SendDMXValues(new UniverseEnumeratorFactory(u, Enumerable.Range(1, 512)));
                // The port's 512 values, taken from channels 1 to 512, land at in-universe
                // 513-1024 because the input address is 2.1.
                Assert.Equal(u.Skip(1).Take(512), fullIn().Skip(513).Take(512));
                // The source fires once, with slot 8's value as a double.
                Assert.Equal(new object[] { (double) u[8] }, produced);
                var layer = (IDMXInputLayer) InputLayerManager.getInstance().getSpecialInputLayer(ESpecialInputLayerType.DMX_IN, null);
                // The layer's channels are zero-based, so index 519 is address 520. The value is
                // scaled to 0..1 by dividing by 255 and compared to 6 decimals.
                Assert.Equal(u[8] / 255.0, (double) layer.Channels[519].ChannelValue, 6);

                // With its input address cleared the port writes nowhere (not from channel 1 on).
                PM.SetDMXInAddress(id, 2, null);
                PM.SendDMXValues(new UniverseEnumeratorFactory(Universe(11), Enumerable.Range(1, 512)));
                // The new universe of seed 11 changes nothing: 513-1024 still hold the seed-5
                // values.
                Assert.Equal(u.Skip(1).Take(512), fullIn().Skip(513).Take(512));
                Assert.All(fullIn().Skip(1).Take(512), v => Assert.Equal(0, v));
            }
        }

        [Fact]
        public void AMissingHeartbeatRestartsTheInterface()
        {
            using (new KernelRun())
            {
                try
                {
                    // The setting is global and persists across tests, so the finally block
                    // switches it off again.
                    SettingsManager.getInstance().setSetting(ESettingsType.APPLICATION, "DMX.GLOBAL_ENABLE_HEARTBEAT", true);
                    string id = AddLoopback();
                    PM.SetEnabled(id, true);
                    Assert.Equal(0, PM.UsedInterfaces.Single(c => c.Metadata.InterfaceID == id).HeartbeatRestarts);
                    // With the loopback's heartbeat switched off, the interface misses its
                    // heartbeat.
                    PM.SetInterfaceParameter(id, "Heartbeat", false);
                    // Waits up to 8 s for at least one restart to be counted.
                    Eventually(() => PM.UsedInterfaces.Single(c => c.Metadata.InterfaceID == id).HeartbeatRestarts >= 1, 8000);
                    // After the restart the interface is still enabled.
                    Assert.True(PM.GetEnabled(id));
                }
                finally
                {
                    SettingsManager.getInstance().setSetting(ESettingsType.APPLICATION, "DMX.GLOBAL_ENABLE_HEARTBEAT", false);
                }
            }
        }

        [Fact]
        public void RDMDiscoveryFindsTheRespondersOfRDMEnabledPorts()
        {
            string uid;
            using (new KernelRun())
            {
                string id = AddLoopback();
                // Two responder UIDs are listed, so discovery on an enabled port should find two
                // devices.
                PM.SetInterfaceParameter(id, "Responders", "02B0:00000001,02B0:00000002");
                PM.SetEnabled(id, true);
                PM.SetOutputState(id, 0, true);
                uid = (string) PM.GetInterfaceParameter(id, "ControllerUID");
                // The controller UID shares the responders' 02B0 prefix, followed by DC.
                Assert.StartsWith("02B0:DC", uid);

                // Discovery completes in the background, so the test polls until it reports both
                // responders.
                Eventually(() => PM.DiscoverDevices(id, 0, true).Count == 2);
                Assert.Contains(PM.DiscoverDevices(id, 0, true), c => c.DeviceID == 2);
                // Port 1's output was never switched on, so discovery there finds nothing.
                Assert.Empty(PM.DiscoverDevices(id, 1, true));

                // A port that can't be switched on gets no RDM either.
                Assert.Equal(EEnableResult.ERROR, PM.SetOutputState(id, 2, true));
                // Gives any background discovery time to run before asserting that port 2 stays
                // empty.
                Thread.Sleep(200);
                Assert.Empty(PM.DiscoverDevices(id, 2, true));

                PM.SetEnabled(id, false);
                // Disabling the interface empties discovery on port 0 as well.
                Eventually(() => PM.DiscoverDevices(id, 0, true).Count == 0);
            }

            using (new KernelRun())
            {
                // The second run finds the same controller UID, so the UID is kept across
                // restarts. ID equals id because the serial is 0001.
                Assert.Equal(uid, PM.GetInterfaceParameter(ID, "ControllerUID"));
            }
        }

        [Fact]
        public void AnOfflineGenericInterfaceComesBackWithItsInstanceAndSettings()
        {
            string id;
            using (new KernelRun())
            {
                id = AddLoopback("GEN");
                // A generic serial yields an ID with an instance suffix, here #0.
                Assert.Equal("LOOPBACK#GEN#0", id);
                PM.SetEnabled(id, true);
                PM.SetOutputState(id, 0, true);
                PM.SetComment(id, 0, "Stage left");
                PM.SetDMXOutAddress(id, 0, DMXAddress.FromStringSingle("3.1"));
            }

            // The static field stays false for the next kernel run, so the interface is missing
            // when that run starts.
            SetLoopbackConnected(false);
            try
            {
                using (new KernelRun())
                {
                    // The interface is configured but offline, so it is not available.
                    Assert.False(PM.IsInterfaceAvailable(id));
                    SetLoopbackConnected(true);
                    // Once reconnected, port 0 reads as on and port 1 as off.
                    Assert.Equal(new[] { true, false }, PM.GetOutputStates(id, 0, 1));
                    // By this point the interface is available again, with its enabled state, port
                    // states, comment and address restored.
                    Assert.True(PM.IsInterfaceAvailable(id));
                    Assert.True(PM.GetEnabled(id));
                    Assert.Equal(new[] { true, false }, PM.GetOutputStates(id, 0, 1));
                    Assert.Equal("Stage left", PM.GetComment(id, 0));
                    Assert.Equal("3.1", PM.GetDMXOutAddress(id, 0).ToString());
                }
            }
            finally
            {
                // Connected is static and shared by every test in this process, so it is set back
                // to true even after a failure.
                SetLoopbackConnected(true);
            }
        }
    }
}
