/*
 * Checks the messaging layer. It covers the unique ID each message kind builds from its fields and
 * the producer and message IDs packed into message keys. It also covers formatting and typed
 * lookups on some messages, filters combined with not, and, and or, and a self-handled producer
 * that delivers only to listeners registered for a message ID. A private listener records what it
 * receives, and a private producer logs each registration hook call and can refuse registrations.
 */
using System.Collections.Generic;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Messaging;
using org.symefen.lumos.Kernel.Messaging.Listener;
using org.symefen.lumos.Kernel.Messaging.Message;
using org.symefen.lumos.Kernel.Messaging.Producer;
using org.symefen.lumos.Kernel.Settings;
using Xunit;
using Changed = org.symefen.lumos.Kernel.Messaging.Message.AbstractChangedMessage.EChangeType;

namespace Kernel.Tests.Show
{
    public class MessageTests
    {
        [Fact]
        public void EachMessageKindBuildsItsMergeKeyAndParameters()
        {
            // Each UniqueID joins chosen fields with #, and not every constructor argument is part
            // of it. SubDeviceChangedMessage puts the parent d1 before d2, and
            // ExecutorChangedMessage always says CHANGED. SceneChangedMessage uses only the list
            // and its first two numbers, while entry-container and collection messages list IDs,
            // not indices. DMX messages list channels rather than values, and
            // PropertyValueChangeMessage puts the property before the device.
            var expected = new Dictionary<IMessage, string>
            {
                { new DeviceChangedMessage("d1", Changed.ADDED), "d1#ADDED" },
                { new SubDeviceChangedMessage("d2", "d1", Changed.REMOVED), "d1#d2#REMOVED" },
                { new DeviceGroupChangedMessage("g1", Changed.CHANGED), "g1#CHANGED" },
                { new ExecutorChangedMessage("e1"), "e1#CHANGED" },
                { new TimecodeChangedMessage("t1", Changed.REMOVED), "t1#REMOVED" },
                { new PresetChangedMessage("p1", Changed.ADDED), "p1#ADDED" },
                { new ScenelistChangedMessage("l1", ScenelistChangedMessage.EChangeType.SCENE_ADDED, 2, null, "s9"), "l1#SCENE_ADDED#2#s9" },
                { new SceneListStartMessage("l1"), "l1#Start" },
                { new SceneListStopMessage("l1", true), "l1#Stop" },
                { new SceneChangedMessage("l1", 1, 2, 100, 0, 500), "l1#1#2" },
                { new EntryContainerChangedMessage("c1", EntryContainerChangedMessage.EChangeType.ENTRY_ADDED, new[] { 0, 1 }, new[] { "a", "b" }), "c1#ENTRY_ADDED#a#b" },
                { new PropertyChangedMessage("fqn", "Name", 1), "fqn#Name" },
                { new ParameterChangedMessage("fqn", "Name", "Speed", 1), "fqn#Name#Speed" },
                { new ParameterChangedMessage("fqn", "Color", "Speed", 1), "fqn#Color#Speed" },
                { new CollectionPropertyChangedMessage("fqn", "Items", EListChangeType.REPLACE, new[] { "x" }, new[] { 3 }, new int?[] { 1 }), "fqn#Items#REPLACE#x" },
                { new PropertyObjectDisposedMessage("fqn"), "fqn" },
                { new SettingChangedMessage(ESettingsType.PROJECT, "Prop", 1, true), "PROJECT#Prop" },
                { new DMXValuesChangeMessage(new[] { 1, 2 }, new byte[] { 10, 20 }, null), "1#2" },
                { new GenericStringMessage("id", "text"), "id" },
                { new PropertyValueChangeMessage("dev", "Dimmer", 0.5), "Dimmer#dev" },
                { new FadeChangedMessage(50.0, 1000, null, null, "l1", 3), "l1#3" },
            };
            // The two ParameterChangedMessages differ only in the property name, and so do their
            // keys.
            foreach (var e in expected)
                Assert.Equal(e.Value, e.Key.UniqueID);

            var pv = new PropertyValueChangeMessage("dev", "Dimmer", 0.5) { ProducerID = "P", MessageID = "M" };
            Assert.Equal("dev", pv.getParameter(PropertyValueChangeMessage.PARA_DEVICE_ID));
            Assert.Equal("Dimmer", pv.getParameter(PropertyValueChangeMessage.PARA_PROPERTY_ID));
            Assert.Null(pv.getParameter("Other"));
            // The message key is the producer ID and the message ID joined by #.
            var key = AbstractMessage.CreateMessageKey(pv);
            Assert.Equal("P#M", key);
            Assert.Equal("M", AbstractMessage.GetMessageIDFromKey(key));
            Assert.Equal("P", AbstractMessage.GetProducerIDFromKey(key));
            // The unique key appends the message's UniqueID to the message key.
            Assert.Equal("P#M#Dimmer#dev", AbstractMessage.CreateUniqueMessageKey(pv));
            var unique = AbstractMessage.CreateUniqueMessageKey(new DeviceChangedMessage("dev1", Changed.ADDED) { ProducerID = "P", MessageID = "M" });
            Assert.Equal("P#M#dev1#ADDED", unique);
            // Both FromKey helpers read the first two segments, so they also work on the longer
            // unique key.
            Assert.Equal("M", AbstractMessage.GetMessageIDFromKey(unique));
            Assert.Equal("P", AbstractMessage.GetProducerIDFromKey(unique));
            // Sequence numbers grow in creation order, and d is created after pv.
            Assert.True(new DeviceChangedMessage("d", Changed.ADDED).MessageSequenceNumber > pv.MessageSequenceNumber);

            // A numeric fade value is shown with one decimal and a percent sign, while the text
            // constructor shows its text as given.
            Assert.Equal("50.0%", new FadeChangedMessage(50.0, 1000, null, null, "l1", 3).FadeValueFormated);
            Assert.Equal("waiting", new FadeChangedMessage("waiting", "l1", 3).FadeValueFormated);

            var map = new GenericMapMessage();
            map.SetValue("b", 2);
            map.SetValue("a", "x");
            // The map's UniqueID lists its keys sorted, even though b was set before a.
            Assert.Equal("a#b", map.UniqueID);
            int b;
            Assert.True(map.TryGetValue("b", out b));
            Assert.Equal(2, b);
            // The lookup is typed: "a" holds a string, so reading it as an int fails.
            Assert.False(map.TryGetValue("a", out b));

            var sink = new InputSinkChangedMessage("sink", 1.0, "GUI1", "GUI2");
            // Naming sessions restricts transport to those sessions; with none named, the message
            // goes to all.
            Assert.Equal(EMessageTransportType.INCLUDE, sink.TransportType);
            Assert.Equal(new[] { "GUI1", "GUI2" }, sink.SessionNames);
            Assert.Equal(EMessageTransportType.ALL, new InputSinkChangedMessage("sink", 1.0).TransportType);
        }

        [Fact]
        public void MessageFilterPassesAndStopsTheRightMessages()
        {
            var dev1 = new PropertyValueChangeMessage("dev1", "Dimmer", 1);
            var dev2 = new PropertyValueChangeMessage("dev2", "Pan", 1);
            var noDevice = new PropertyValueChangeMessage(null, "Tilt", 1);

            var isDev1 = new MessageFilter(PropertyValueChangeMessage.PARA_DEVICE_ID, EFilterOption.IN, "dev1");
            var isDimmer = new MessageFilter(PropertyValueChangeMessage.PARA_PROPERTY_ID, EFilterOption.REGEX, "^Dim");
            var hasDevice = new MessageFilter(PropertyValueChangeMessage.PARA_DEVICE_ID, EFilterOption.NOT_NULL);

            Assert.True(isDev1.CanPass(dev1));
            Assert.False(isDev1.CanPass(dev2));
            // A message without a device ID fails an IN filter, and the negated filter lets it
            // through.
            Assert.False(isDev1.CanPass(noDevice));
            Assert.True((!isDev1).CanPass(dev2));
            Assert.True((!isDev1).CanPass(noDevice));
            Assert.False(hasDevice.CanPass(noDevice));

            // & passes only messages that both filters pass: dev1 is a dimmer, but dev2 is not
            // dev1.
            var both = new MessageFilter(PropertyValueChangeMessage.PARA_DEVICE_ID, EFilterOption.IN, "dev1") & isDimmer;
            Assert.True(both.CanPass(dev1));
            Assert.False(both.CanPass(dev2));

            var either = new MessageFilter(PropertyValueChangeMessage.PARA_DEVICE_ID, EFilterOption.IN, "dev2")
                         | new MessageFilter(PropertyValueChangeMessage.PARA_PROPERTY_ID, EFilterOption.IN, "Tilt");
            Assert.False(either.CanPass(dev1));
            Assert.True(either.CanPass(dev2));
            Assert.True(either.CanPass(noDevice));

            // De Morgan: not (dev2 or Tilt) passes only what neither leg passes.
            var neither = MessageFilter.Negate(either);
            Assert.True(neither.CanPass(dev1));
            Assert.False(neither.CanPass(dev2));
            Assert.False(neither.CanPass(noDevice));

            // A filter with no parameter and the option NONE passes any message.
            Assert.True(new MessageFilter(null, EFilterOption.NONE).CanPass(dev2));
        }

        [Fact]
        public void SelfHandledProducerDeliversToRegisteredListenersOnly()
        {
            var producer = new TestProducer("prod");
            ISelfHandledMessageProducer p = producer;
            var a = new Listener();
            var b = new Listener();
            var c = new Listener();
            p.registerMessageListener(a, "m1");
            // The second registration of a for m1 still reaches the hook, with first set to false,
            // but a still receives each message only once.
            p.registerMessageListener(a, "m1");
            p.registerMessageListener(b, "m1");
            p.registerMessageListener(c, "m2");

            // Send returns whether any listener got the message, and nothing listens on "none".
            Assert.True(producer.Send("m1", "payload", 42));
            Assert.False(producer.Send("none", "payload"));
            Assert.Single(a.Received);
            Assert.Single(b.Received);
            Assert.Empty(c.Received);
            var msg = (GenericMessage)a.Received[0];
            Assert.Equal("m1", msg.MessageID);
            Assert.Equal("prod", msg.ProducerID);
            Assert.Equal("payload", msg.Payload);
            // The params array passed to Send arrives as MessageData.
            Assert.Equal(new object[] { 42 }, msg.MessageData);

            p.deregisterMessageListener(a, "m1");
            p.deregisterMessageListener(b, "m1");
            Assert.False(producer.Send("m1", "again"));
            // first is true only for an ID's first registration, and last only when its final
            // listener leaves. One deregistration of a is enough despite its two registrations, so
            // b's deregistration is the last.
            Assert.Equal(new[] { "register m1 True", "register m1 False", "register m1 False", "register m2 True", "deregister m1 False", "deregister m1 True" }, producer.Calls);

            producer.Accept = false;
            p.registerMessageListener(a, "m3");
            // With Accept false the hook refuses and logs nothing, so m3 has no listener and Send
            // returns false.
            Assert.False(producer.Send("m3", "refused"));
        }

        private class Listener : IMessageListener
        {
            public readonly List<IMessage> Received = new List<IMessage>();
            public void onMessage(IMessage message) { Received.Add(message); }
        }

        private class TestProducer : AbstractSelfHandledMessageProducer
        {
            public readonly List<string> Calls = new List<string>();
            public bool Accept = true;

            public TestProducer(string id) : base(id) { }

            public bool Send(string messageId, string payload, params object[] data)
            {
                return sendMessage(messageId, null, payload, data);
            }

            /// <summary>
            /// Called by the base on each registration, with whether it is the first for the ID; as
            /// the m3 case shows, returning false leaves the listener unregistered.
            /// </summary>
            protected override bool registerMessageListener(string messageId, bool first)
            {
                if (Accept) Calls.Add("register " + messageId + " " + first);
                return Accept;
            }

            protected override void deregisterMessageListener(string messageId, bool last)
            {
                Calls.Add("deregister " + messageId + " " + last);
            }
        }
    }
}
