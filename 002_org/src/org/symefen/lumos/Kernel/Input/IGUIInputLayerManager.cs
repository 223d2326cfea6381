using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;

namespace org.symefen.lumos.Kernel.Input
{
    /// <summary>
    /// Called for a channel while learning
    /// </summary>
    public delegate bool InputLayerLearnCallback(InputChannelID layerChannelID, bool test);

    /// <summary>
    /// Manager seen by the GUI. It owns layers, listeners, the links between them and the learn
    /// mode.
    /// </summary>
    public interface IGUIInputLayerManager
    {
        /// <summary>
        /// Will return the name of the session or null if none exists
        /// </summary>
        string SessionName { get; }


        /// <summary>
        /// Will return <c>true</c> if the callback was successfully set and <c>false</c> if there is no session registered or another callback is still active
        /// </summary>
        bool putLearnCallback(InputLayerLearnCallback cb);

        /// <summary>
        /// Returns a readonly collection with all registered input layers
        /// </summary>
        ReadOnlyCollection<InputLayerMetadata> InputLayers { get; }


        /// <summary>
        /// Will return <c>true</c> if an input layer is registered
        /// </summary>
        bool hasInputLayerRegistered(InputID id);


        /// <summary>
        /// Adds an input layer
        /// </summary>
        /// <returns>Returns <c>true</c> if the layer was added proper</returns>
        bool registerInputLayer(IInputLayer layer);


        /// <summary>
        /// Removes an input layer
        /// </summary>
        bool deregisterInputLayer(IInputLayer layer);


        /// <summary>
        /// Resolves a layer by its ID
        /// </summary>
        /// <returns>Will return <c>null</c> if no item was found</returns>
        InputLayerMetadata getInputLayerByID(InputID id);


        /// <summary>
        /// Resolves a layer channel by its ID
        /// </summary>
        /// <returns>Will return <c>null</c> if no item was found</returns>
        InputChannelMetadata getInputChannelByID(InputChannelID id);


        /// <summary>
        /// Will return <c>true</c> if a callback for the channel is registered
        /// </summary>
        bool hasChannelCallbackRegistered(InputChannelID layerChannelID);


        /// <summary>
        /// Returns the requested special input layer or null
        /// </summary>
        IInputLayer getSpecialInputLayer(ESpecialInputLayerType type, object data);

        
        /// <summary>
        /// Request a channel from a layer
        /// </summary>
        bool requestChannel(InputChannelMetadata data);


        /// <summary>
        /// Will return a list of listeners connected to the given channel
        /// </summary>
        ReadOnlyCollection<InputListenerMetadata> linkedListeners(InputChannelMetadata data);


        /// <summary>
        /// Will return a list of channels connected to the given listener
        /// </summary>
        ReadOnlyCollection<InputChannelMetadata> linkedChannels(InputListenerMetadata data);

        /// <summary>
        /// All listener-to-channel links, with each listener as the key.
        /// </summary>
        Dictionary<InputListenerMetadata, ReadOnlyCollection<InputChannelMetadata>> LinkedChannels { get; }


        /// <summary>
        /// Registers a input listener
        /// </summary>
        void registerInputListener(IInputListener listener);


        /// <summary>
        /// Removes a input listener
        /// </summary>
        void deregisterInputListener(IInputListener listener);

        /// <summary>
        /// Will return <c>true</c> if the listener is registered
        /// </summary>
        bool hasInputListenerRegistered(IInputListener listener);

        /// <summary>
        /// Returns a readonly collection with all registered input listeners
        /// </summary>
        ReadOnlyCollection<InputListenerMetadata> InputListeners { get; }


        /// <summary>
        /// Resolves a listener by its ID
        /// </summary>
        /// <returns>Returns <c>null</c> if no input listenbener was found</returns>
        InputListenerMetadata getInputListenerByID(string metadataId);

        /// <summary>
        /// Resolves a listener by its ID and link to its parent
        /// </summary>
        /// <param name="parent">Must not be <c>null</c></param>
        /// <returns>Returns <c>null</c> if no input listener was found</returns>
        InputListenerMetadata getInputListenerByID(string metadataId, InputListenerMetadata parent);


        /// <summary>
        /// Checks if a input listener accepts a out channel
        /// </summary>
        bool canLinkInputToListener(InputListenerMetadata listener, InputChannelMetadata data);

        /// <summary>
        /// Attaches a input channel to a input listener
        /// </summary>
        bool linkInputToListener(InputListenerMetadata listener, InputChannelMetadata data);

        /// <summary>
        /// Removes a output channel from a input listener
        /// </summary>
        bool removeInputFromListener(InputListenerMetadata listener, InputChannelMetadata data);

        /// <summary>
        /// Registers a callback to send feedback
        /// </summary>
        void registerListenerFeedback(InputListenerMetadata listener, InputChannelMetadata channel);

        /// <summary>
        /// Deregisters a registered feedback callback
        /// </summary>
        void deregisterListenerFeedback(InputListenerMetadata listener, InputChannelMetadata channel);


        /// <summary>
        /// Will send the given value back to the original input listener
        /// </summary>
        void sendFeedback(InputListenerMetadata listener, object newValue);

    
    }
}
