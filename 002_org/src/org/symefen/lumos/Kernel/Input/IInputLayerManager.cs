using System.Linq;

namespace org.symefen.lumos.Kernel.Input
{
    /// <summary>
    /// Full manager that adds GUI layers and callbacks, keyed by session name.
    /// </summary>
    public interface IInputLayerManager : IGUIInputLayerManager
    {
        /// <summary>
        /// Lets you register gui layers
        /// </summary>
        /// <returns>Returns <c>true</c> if the given layers where registered</returns>
        bool registerGuiLayers(params InputLayerMetadata[] data);

        /// <summary>
        /// Updates GUI layers that are already registered.
        /// </summary>
        void refreshGuiLayers(params InputLayerMetadata[] data);

        /// <summary>
        /// Removes the given gui layers
        /// </summary>
        void deregisterGuiLayers(params InputLayerMetadata[] data);

        /// <summary>
        /// Removes all gui layers that are generate from a session using the specified session name
        /// </summary>
        void deregisterAllGuiLayers(string sessionName);


        /// <summary>
        /// Test the value of a gui channel. (gets called from gui layers)
        /// </summary>
        void channelChangedEvent(InputChannelID layerChannelID, object newValue);


        /// <summary>
        /// Registers a callback used to update the gui if the value changes
        /// </summary>
        bool registerGuiCallback(string sessionName, InputChannelID layerChannelID);
        

        /// <summary>
        /// Deregisters a callback used to update the gui
        /// </summary>
        void deregisterGuiCallback(string sessionName, InputChannelID layerChannelID);

        /// <summary>
        /// Registers a callback to allow the learn func.
        /// Every InputChannelID will be sent to it. If true is returned
        /// the gui will show the user the new channel
        /// </summary>
        bool registerLearnCallback(string sessionName);

        /// <summary>
        /// Deregisters the last registered learn func
        /// </summary>
        void deregisterLearnCallback(string sessionName);
    }
}
