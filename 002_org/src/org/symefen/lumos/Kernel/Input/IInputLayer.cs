using System;
using org.symefen.lumos.Kernel.Input;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.Input
{
    /// <summary>
    /// Triggered when a channel was added
    /// </summary>
    public delegate void InputLayerEvent(IInputLayer sender, object value);

    /// <summary>
    /// Triggered when the meta data changed
    /// </summary>
    public delegate void InputLayerChangedEvent(IInputLayer sender, EventArgs args);

    /// <summary>
    /// Triggered by the manager to allow a layer changed the underlying source
    /// This is not the entry point for the values controlled by the layer
    /// </summary>
    /// <param name="layerChannelID"> the id of the channel thats changed value</param>
    /// <returns>True if the implementing layer accepts this change</returns>
    public delegate bool InputLayerChangedCallback(InputChannelID layerChannelID, object newValue);


    /// <summary>
    /// A source of channels. Channels has to be obtained through RequestChannel before anything
    /// attaches to it.
    /// </summary>
    public interface IInputLayer
    {
        /// <summary>
        /// Triggered when a value changed. This is the entry point for the values
        /// </summary>
        event InputChannelEvent Changed;

        /// <summary>
        /// Triggered when the channel metadata changed
        /// </summary>
        event InputLayerChangedEvent MetadataChanged;

        /// <summary>
        /// Triggered when a new channel was added or removed
        /// </summary>
        event InputLayerEvent ChannelAdded;
        /// <summary>
        /// Raised when a channel is removed.
        /// </summary>
        event InputLayerEvent ChannelRemoved;

        /// <summary>
        /// Will return the unique id of this layer
        /// </summary>
        InputID ID { get; }

        /// <summary>
        /// A name for this layer
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Returns all channels that are currently option to use
        /// </summary>
        ReadOnlyCollection<IInputChannel> Channels { get; }

        /// <summary>
        /// Returns all possible channels. Not all channels might already be registered.
        /// </summary>
        ReadOnlyCollection<InputChannelMetadata> ChannelMetadata { get; }

        /// <summary>
        /// Returns the meta data of this layer
        /// </summary>
        InputLayerMetadata Metadata { get; }

        /// <summary>
        /// Request a channel to be send. Must be called before a input channel attaches
        /// to this layer
        /// </summary>
        IInputChannel RequestChannel(InputChannelMetadata channel);
    }
}
