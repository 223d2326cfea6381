using org.symefen.lumos.Kernel.Input;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.Input
{
    /// <summary>
    /// Consumer of channels. It keeps the callback returned by AttachInputChannel so it can send
    /// feedback later.
    /// </summary>
    public interface IInputListener
    {
        /// <summary>
        /// Will return the unique id of this listener
        /// </summary>
        InputID ListenerID { get; }

        /// <summary>
        /// Will be called to check if the listener accepts the channel
        /// </summary>
        bool CanAttachInputChannel(InputChannelMetadata c, InputListenerMetadata meta);

        /// <summary>
        /// Will trigger figure out the correct channel of the channel and
        /// attach it.
        /// A callback the the channel will be returned. The callback should be stored
        /// </summary>
        InputLayerChangedCallback AttachInputChannel(InputChannelMetadata c, InputListenerMetadata meta);

        /// <summary>
        /// Will figure out the corrent channel and remove it
        /// </summary>
        void DetachInputChannel(InputChannelMetadata c, InputListenerMetadata meta);

        /// <summary>
        /// Will return all metadata (root and leafs) the implementing class has
        /// </summary>
        ReadOnlyCollection<InputListenerMetadata> Metadata { get; }
    }
}
