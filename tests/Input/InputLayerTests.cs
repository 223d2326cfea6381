/*
 * Checks InputLayerManager: channels requested from a layer, links to listeners, adapter graphs
 * between channel types, feedback, learn callbacks and links that outlive a kernel run. Layers and
 * listeners are registered in a try and deregistered in finally, because the manager is a
 * singleton shared by every test. Layer and listener IDs differ per test, since saved links from
 * one test could otherwise match another. Some tests create a link in one run, drop the layer, and
 * then check the link in later runs.
 */
using System.Collections.Generic;
using System.IO;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.DMX;
using org.symefen.lumos.Kernel.Input.v2;
using org.symefen.lumos.Kernel.Plugin;
using org.symefen.lumos.Kernel.Resource;
using System.Linq;
using org.symefen.lumos.Kernel.Input;
using Xunit;

namespace Kernel.Tests.Input
{
    public class InputLayerTests
    {
        private static InputLayerManager Manager => InputLayerManager.getInstance();

        [Fact]
        public void RequestedRangeChannelReachesLinkedListenerUntilUnlinked()
        {
            using (new KernelRun())
            {
                var layer = new FaderLayer("job1-layer");
                var listener = new RecordingListener("job1-listener", EInputChannelType.RANGE);
                Assert.True(Manager.registerInputLayer(layer));
                Manager.registerInputListener(listener);
                try
                {
                    // A layer's channel exists only after the offered metadata is requested.
                    Assert.True(Manager.requestChannel(layer.FaderMeta));
                    // the offered metadata is not listed a second time once the channel exists
                    Assert.Single(layer.ChannelMetadata);
                    var channel = Manager.getInputChannelByID(layer.FaderMeta.ID);
                    // The listener's input is found by the listener ID plus "-in".
                    var lm = Manager.getInputListenerByID("job1-listener-in");
                    Assert.True(Manager.canLinkInputToListener(lm, channel));
                    Assert.True(Manager.linkInputToListener(lm, channel));
                    // The channel is already linked, so a second link is not allowed.
                    Assert.False(Manager.canLinkInputToListener(lm, channel));

                    layer.Fader.SetValue(50);
                    layer.Fader.SetValue(50);
                    // A fader value of 50 arrives as 0.5. The second 50 is no change, so nothing
                    // more is sent.
                    Assert.Equal(new object[] { 0.5 }, listener.Values);

                    Assert.True(Manager.removeInputFromListener(lm, channel));
                    layer.Fader.SetValue(20);
                    Assert.Equal(new object[] { 0.5 }, listener.Values);
                    // Unlinking tells the listener once that it was detached, and the 20 after
                    // that never reaches it.
                    Assert.Single(listener.Detached);
                }
                finally
                {
                    Manager.deregisterInputListener(listener);
                    Manager.deregisterInputLayer(layer);
                }
            }
        }

        [Fact]
        public void AdapterGraphsConvertBetweenRangeAndButton()
        {
            using (new KernelRun())
            {
                var layer = new FaderLayer("job2-layer");
                // The layer offers both a range fader and a button channel.
                var button = new ButtonChannel("button", layer);
                layer.AddButton(button);
                var toButton = new RecordingListener("job2-button", EInputChannelType.BUTTON);
                var toRange = new RecordingListener("job2-range", EInputChannelType.RANGE);
                Manager.registerInputLayer(layer);
                Manager.registerInputListener(toButton);
                Manager.registerInputListener(toRange);
                try
                {
                    Manager.requestChannel(layer.FaderMeta);
                    var fader = Manager.getInputChannelByID(layer.FaderMeta.ID);
                    var buttonMeta = Manager.getInputChannelByID(button.ID);
                    Assert.True(Manager.linkInputToListener(toButton.Root, fader));
                    // Each link joins different channel types, so the manager places an adapter
                    // graph between them.
                    Assert.True(Manager.linkInputToListener(toRange.Root, buttonMeta));

                    // This is the adapter graph for the fader-to-button link. Its ButtonOutputPort
                    // is read after each value.
                    var graph = Manager.GetConnectionGraph(fader.ID, toButton.Root);
                    var outputs = new List<object>();
                    foreach (var v in new[] { 30.0, 60.0, 50.0, 40.0 })
                    {
                        layer.Fader.SetValue(v);
                        outputs.Add(graph.getOutput("ButtonOutputPort"));
                    }
                    // 50 gives 1 after 60, so the output depends on the previous state and not
                    // only on the value.
                    Assert.Equal(new object[] { 0.0, 1.0, 1.0, 0.0 }, outputs);
                    // the repeated 1 is not sent again
                    Assert.Equal(new object[] { 0.0, 1.0, 0.0 }, toButton.Values);

                    button.ChannelValue = true;
                    // The button listener receives the raw true.
                    Assert.Equal(new object[] { true }, toRange.Values);
                }
                finally
                {
                    Manager.deregisterInputListener(toButton);
                    Manager.deregisterInputListener(toRange);
                    Manager.deregisterInputLayer(layer);
                }
            }
        }

        [Fact]
        public void FeedbackReachesDeviceInRawRangeAndLearnReportsMovedChannel()
        {
            using (new KernelRun())
            {
                var layer = new FaderLayer("job3-layer");
                var listener = new RecordingListener("job3-listener", EInputChannelType.RANGE);
                Manager.registerInputLayer(layer);
                Manager.registerInputListener(listener);
                try
                {
                    Manager.requestChannel(layer.FaderMeta);
                    var channel = Manager.getInputChannelByID(layer.FaderMeta.ID);
                    Manager.linkInputToListener(listener.Root, channel);
                    var device = new List<object>();
                    // Records every value the fader sends to its device and reports success.
                    layer.Fader.CustomFeedback = (id, v) => { device.Add(v); return true; };

                    // Feedback from the listener only reaches the channel after it is registered
                    // for that channel.
                    Manager.registerListenerFeedback(listener.Root, channel);
                    Manager.sendFeedback(listener.Root, 0.25);
                    // The device receives 25.0, which is 0.25 scaled to the fader's 0..100 range.
                    Assert.Equal(new object[] { 25.0 }, device);
                    // the channel keeps the 0..1 value, so the listeners get it as 0.25
                    Assert.Equal(0.25, layer.Fader.ChannelValue);
                    Assert.Equal(new object[] { 0.25 }, listener.Values);

                    var learned = new List<InputChannelID>();
                    Assert.True(Manager.putLearnCallback((id, test) => { learned.Add(id); return true; }));
                    // A learn callback is already set, so a second one is refused.
                    Assert.False(Manager.putLearnCallback((id, test) => true));
                    layer.Fader.SetValue(10);
                    // A move to 10 reports nothing.
                    Assert.Empty(learned);
                    layer.Fader.SetValue(60);
                    // A move to 60 reports the fader channel's ID, once.
                    Assert.Equal(new[] { layer.FaderMeta.ID }, learned);
                }
                finally
                {
                    Manager.deregisterInputListener(listener);
                    Manager.deregisterInputLayer(layer);
                }
            }
        }

        /// <summary>
        /// One kernel run in which the layer's fader is linked to the listener; the layer's owner
        /// goes with the run.
        /// </summary>
        private static void LinkInOneRunThenDropTheLayer(FaderLayer layer, RecordingListener listener)
        {
            using (new KernelRun())
            {
                // The layer and listener stay registered after the run ends, so only the layer is
                // deregistered afterwards and the listener keeps its link waiting for it.
                Manager.registerInputLayer(layer);
                Manager.registerInputListener(listener);
                Manager.requestChannel(layer.FaderMeta);
                Assert.True(Manager.linkInputToListener(listener.Root, Manager.getInputChannelByID(layer.FaderMeta.ID)));
            }
            // Once the run has ended, the layer is removed while its link remains.
            Manager.deregisterInputLayer(layer);
        }

        [Fact]
        public void LinksSurviveKernelRestartAndWaitForTheirLayer()
        {
            var layer = new FaderLayer("job4-layer");
            var listener = new RecordingListener("job4-listener", EInputChannelType.RANGE);
            try
            {
                LinkInOneRunThenDropTheLayer(layer, listener);
                // Without the layer, the listener shows no linked channels.
                Assert.Empty(Manager.linkedChannels(listener.Root));

                using (new KernelRun())
                {
                    // A new run alone does not restore the link.
                    Assert.Empty(Manager.linkedChannels(listener.Root));
                    Manager.registerInputLayer(layer);
                    // Registering the layer restores the saved link to its fader.
                    Assert.Equal(layer.FaderMeta.ID, Manager.linkedChannels(listener.Root).Single().ID);
                    layer.Fader.SetValue(70);
                    // 70 on the fader reaches the listener as 0.7.
                    Assert.Equal(new object[] { 0.7 }, listener.Values);
                }
            }
            finally
            {
                Manager.deregisterInputListener(listener);
                Manager.deregisterInputLayer(layer);
            }
        }

        [Fact]
        public void APendingLinkIsSavedOnceHoweverOftenTheKernelRestarts()
        {
            var layer = new FaderLayer("pending-layer");
            var listener = new RecordingListener("pending-listener", EInputChannelType.RANGE);
            try
            {
                LinkInOneRunThenDropTheLayer(layer, listener);
                // the layer never comes back: its link stays pending through these runs
                using (new KernelRun()) { }
                using (new KernelRun()) { }
                // Three runs pass without the layer, then the saved links are read in a fourth
                // run.
                using (new KernelRun())
                {
                    var saved = ResourceManager.getInstance().loadResource(EResourceAccess.READ, EResourceType.APPLICATION,
                        new LumosResourceMetadata("InputLinks.xml", ELumosResourceType.MANAGED_TREE));
                    // Exactly one saved ChannelLink names this layer, so the restarts did not
                    // write it again.
                    var link = Assert.Single(saved.ManagedData.GetChildren("ChannelLink"), c => c.getValue<InputID>("ParentLayerID").Equals(layer.ID));
                    Assert.Single(link.GetChildren("Listener"));
                }
            }
            finally
            {
                Manager.deregisterInputListener(listener);
            }
        }

        /// <summary>
        /// A fader layer that, the first time its ID is asked for, says so and then waits a little.
        /// </summary>
        private class SlowLayer : FaderLayer, IInputLayer
        {
            /// <summary>
            /// Set on the first read of the explicit ID, so the test knows that read has started.
            /// </summary>
            public readonly System.Threading.ManualResetEventSlim Asked = new System.Threading.ManualResetEventSlim();
            public SlowLayer(string id) : base(id) { }

            /// <summary>
            /// The class names IInputLayer again in its base list, so this explicit property
            /// replaces FaderLayer's ID for calls made through the interface.
            /// </summary>
            InputID IInputLayer.ID
            {
                get
                {
                    // Only the first read waits 500 ms. Later reads return at once.
                    if (!Asked.IsSet)
                    {
                        Asked.Set();
                        System.Threading.Thread.Sleep(500);
                    }
                    return ID;
                }
            }
        }

        [Fact]
        public void ALayerAndAListenerRegisteredAtOnceWithPendingLinksBothFinish()
        {
            var gone = new FaderLayer("gone-layer");
            var goneListener = new RecordingListener("gone-listener", EInputChannelType.RANGE);
            var layer = new SlowLayer("slow-layer");
            var listener = new RecordingListener("late-listener", EInputChannelType.RANGE);
            try
            {
                // Creates a pending link, so registration has saved links to work through.
                LinkInOneRunThenDropTheLayer(gone, goneListener);
                using (new KernelRun())
                {
                    // the layer is asked for its ID while the layer lock is held; meanwhile a listener registers
                    var registerLayer = System.Threading.Tasks.Task.Run(() => Manager.registerInputLayer(layer));
                    // Waits until the layer registration has started reading the layer's ID.
                    layer.Asked.Wait();
                    var registerListener = System.Threading.Tasks.Task.Run(() => Manager.registerInputListener(listener));
                    // Both registrations must finish within 10 s. A timeout means one blocked the
                    // other.
                    Assert.True(System.Threading.Tasks.Task.WaitAll(new[] { registerLayer, registerListener }, 10000));
                    Manager.deregisterInputLayer(layer);
                    Manager.deregisterInputListener(listener);
                }
            }
            finally
            {
                Manager.deregisterInputListener(goneListener);
            }
        }

        [Fact]
        public void DmxInFromTheLoopbackPortReachesItsSourceAndALinkedListener()
        {
            // Deletes every saved DMX interface config, so only the interface added below exists.
            foreach (string f in Directory.GetFiles(TestProfile.ConfigHome, "DMXInterfaceConfig.xml", SearchOption.AllDirectories))
                File.Delete(f);
            using (new KernelRun())
            {
                var pm = PluginManager.getInstance();
                var meta = pm.AvailableInterfaces.Select(c => c.Metadata).Single(c => c.VendorID == "LOOPBACK" && c.SerialNr == "0001");
                string id = pm.AddNewInterface(meta).Metadata.InterfaceID;
                pm.SetEnabled(id, true);
                pm.SetOutputState(id, 0, true);
                Assert.Equal(EEnableResult.OK, pm.SetInputState(id, 2, true));
                // Port 2 reads universe 1, so port slot 8 is flat address 8.
                pm.SetDMXInAddress(id, 2, DMXAddress.FromStringSingle("1.1"));

                var source = InputManager.getInstance().RegisteredSources.OfType<DMXInInputSource>().Single(c => c.DMXInAddress == 8);
                var produced = new List<object>();
                source.ValueProduced += (o, e) => produced.Add(e.NewValue);
                var layer = (IDMXInputLayer)Manager.getSpecialInputLayer(ESpecialInputLayerType.DMX_IN, null);
                // Asking again returns the same DMX-in layer instance.
                Assert.Same(layer, Manager.getSpecialInputLayer(ESpecialInputLayerType.DMX_IN, null));
                var listener = new RecordingListener("dmxin-listener", EInputChannelType.RANGE);
                Manager.registerInputListener(listener);
                try
                {
                    // Layer channels are zero-based, so Channels[7] is address 8.
                    Assert.True(Manager.linkInputToListener(listener.Root, Manager.getInputChannelByID(layer.Channels[7].ID)));
                    var universe = new byte[LumosConstants.MAX_DMX_OUT_CHANNEL + 1];
                    universe[8] = 255;
                    pm.SendDMXValues(new UniverseEnumeratorFactory(universe, Enumerable.Range(1, 512)));
                    // The source gets the raw 255, and the listener gets 255 / 255 = 1.0.
                    Assert.Equal(new object[] { 255.0 }, produced);
                    Assert.Equal(new object[] { 1.0 }, listener.Values);
                    // For channel 8 with the value 255, setDMXChannel returns false here.
                    Assert.False(layer.setDMXChannel(8, 0, 255));
                }
                finally
                {
                    Manager.deregisterInputListener(listener);
                }
            }
        }
    }
}
