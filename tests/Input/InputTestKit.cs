/*
 * Test doubles for the input layer and input manager. FaderLayer announces one range channel and
 * builds it only when that channel is requested. It then hands out the same instance on each later
 * request. RecordingListener accepts channels of a single type, and each callback it returns
 * appends the incoming value to a shared list. RecordingSink likewise keeps every value it is
 * given. Both the layer and the listener read the layer manager's session name when they are
 * built, so their ids belong to the session current at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Input;
using org.symefen.lumos.Kernel.Input.v2;
using Xunit;

namespace Kernel.Tests.Input
{
    /// <summary>
    /// A layer that offers one RANGE channel (raw 0..100) and makes it when it is requested.
    /// </summary>
    public class FaderLayer : AbstractInputLayer
    {
        /// <summary>
        /// Announced in the constructor; RequestChannelInternal matches requests against its ID.
        /// </summary>
        public readonly InputChannelMetadata FaderMeta;
        /// <summary>
        /// Null until the fader is first requested; after that the cached channel.
        /// </summary>
        public RangeInputChannel Fader;

        public FaderLayer(string id) : base(new InputID(id, InputLayerManager.getInstance().SessionName), id)
        {
            FaderMeta = new InputChannelMetadata(new InputChannelID(ID, "fader"), EInputChannelType.RANGE, "Fader");
            AddInputChannelMetadata(FaderMeta);
        }

        protected override IInputChannel RequestChannelInternal(InputChannelMetadata channel)
        {
            // Any other metadata yields null, so this layer offers no other channel on request.
            if (!channel.ID.Equals(FaderMeta.ID)) return null;
            // Creates the channel with raw range 0..100 on the first request and stores it, so
            // repeated requests share one channel.
            return Fader ?? (Fader = new RangeInputChannel("fader", this, 0, 100));
        }

        /// <summary>
        /// Exposes the protected AddInputChannel so a test can add a ready-made channel such as a
        /// ButtonChannel.
        /// </summary>
        public void AddButton(IInputChannel button) => AddInputChannel(button);
    }

    public class ButtonChannel : AbstractInputChannel
    {
        public ButtonChannel(string id, IInputLayer layer) : base(id, layer)
        {
        }

        /// <summary>
        /// The type reported for this channel; RecordingListener compares it with the type it
        /// accepts.
        /// </summary>
        protected override EInputChannelType ChannelType => EInputChannelType.BUTTON;
    }

    /// <summary>
    /// A listener with one root entry that takes channels of one type and records the values.
    /// </summary>
    public class RecordingListener : IInputListener
    {
        /// <summary>
        /// Only channels of this type pass CanAttachInputChannel; the listener metadata argument is
        /// not checked.
        /// </summary>
        private readonly EInputChannelType _accepts;
        public readonly InputListenerMetadata Root;
        public readonly List<object> Values = new List<object>();
        /// <summary>
        /// Metadata of each channel handed to DetachInputChannel, in call order.
        /// </summary>
        public readonly List<InputChannelMetadata> Detached = new List<InputChannelMetadata>();

        public RecordingListener(string id, EInputChannelType accepts)
        {
            _accepts = accepts;
            ListenerID = new InputID(id, InputLayerManager.getInstance().SessionName);
            Root = new InputListenerMetadata(new InputListenerMetadataID(ListenerID, id + "-in"), "In", null);
        }

        public InputID ListenerID { get; }

        public bool CanAttachInputChannel(InputChannelMetadata c, InputListenerMetadata meta) => c.ChannelType == _accepts;

        public InputLayerChangedCallback AttachInputChannel(InputChannelMetadata c, InputListenerMetadata meta)
        {
            // The callback ignores the id, appends the value to Values and reports success; every
            // attached channel writes into the same list.
            return (id, v) =>
            {
                Values.Add(v);
                return true;
            };
        }

        public void DetachInputChannel(InputChannelMetadata c, InputListenerMetadata meta) => Detached.Add(c);

        /// <summary>
        /// Builds a new one-element collection on each read, so Root is the only entry this
        /// listener offers.
        /// </summary>
        public ReadOnlyCollection<InputListenerMetadata> Metadata => new[] { Root }.AsReadOnlyList();
    }

    public class RecordingSink : AbstractInputSink
    {
        public readonly List<object> Values = new List<object>();

        public RecordingSink(string id) : base(id, id, new ParameterCategory("Test"))
        {
        }

        /// <summary>
        /// Records the value and accepts it without checking type or range.
        /// </summary>
        public override bool UpdateValue(object newValue)
        {
            Values.Add(newValue);
            return true;
        }

        /// <summary>
        /// Declares a numeric sink ranging 0.0 to 1.0; UpdateValue above does not enforce that
        /// range.
        /// </summary>
        public override EWellKnownInputType AutoGraphIOType => EWellKnownInputType.NUMERIC;
        public override object Min => 0.0;
        public override object Max => 1.0;
    }

    internal static class ListExtensions
    {
        public static ReadOnlyCollection<T> AsReadOnlyList<T>(this T[] items) => new ReadOnlyCollection<T>(items);
    }
}
