using System;
using org.symefen.lumos.Kernel.Input;


namespace org.symefen.lumos.Kernel.Input
{

    /// <summary>
    /// Triggered when the channel changes
    /// </summary>
    public delegate void InputChannelEvent(IInputChannel sender, object newValue);

    /// <summary>
    /// Triggered when the channel metadata changes
    /// </summary>
    public delegate void InputChannelChangedEvent(IInputChannel sender, EventArgs args);

    /// <summary>
    /// A single value source inside a layer. Changed carries the new value, and FeedbackCB sends
    /// values back toward the source.
    /// </summary>
    public interface IInputChannel
    {
        /// <summary>
        /// Triggered when the channel changes
        /// </summary>
        event InputChannelEvent Changed;

        /// <summary>
        /// Triggered when the channel metadata changes
        /// </summary>
        event InputChannelChangedEvent MetadataChanged;

        /// <summary>
        /// Will return the unique id of this channel
        /// </summary>
        InputChannelID ID { get; }

        /// <summary>
        /// Returns the parent layer or registered listener
        /// </summary>
        IInputLayer ParentLayer { get; }

        /// <summary>
        /// Returns the parent channel or <c>null</c> if this is a root channel
        /// </summary>
        InputChannelMetadata ParentChannel { get; }

        /// <summary>
        /// Returns the current value of this channel
        /// </summary>
        object ChannelValue { get; }

        /// <summary>
        /// Returns the channel meta data
        /// </summary>
        InputChannelMetadata Metadata { get; }

        /// <summary>
        /// Callback to send feedback
        /// </summary>
        InputLayerChangedCallback FeedbackCB { get; }
    }
}
