using System.Collections.ObjectModel;
using org.symefen.lumos.Kernel.Devices;
using DMXLIB;

namespace org.symefen.lumos.Kernel.Plugin {
    /// <summary>
    /// A Plugin handles a physical DMX interface and/or
    /// translates DMX to another format or transport channel such
    /// as ArtNet.
    /// 
    /// The following API enables the access to the plugin infrastructure of the system.
    /// 
    /// Supported are:
    ///   * Supported plugins by the system
    ///   * Supported DMX interfaces by the plugins
    ///   * Add new interfaces to the system
    ///   * Enables plugins and all of its interfaces
    ///   * Removes interfaces from the system
    /// </summary>
    public interface IGUIPluginManager {
        /// <summary>
        /// Returns true if the specified plugin is enabled and ready to handle
        /// all of its interfaces.
        /// </summary>
        /// <param name="pluginId"></param>
        /// <returns></returns>
        bool IsPluginEnabled(string pluginId);

        /// <summary>
        /// Enables all DMX interfaces of the plugin
        /// </summary>
        /// <param name="pluginId"></param>
        void EnablePlugin(string pluginId);

        /// <summary>
        /// Disables all DMX interfaces of the plugin
        /// </summary>
        /// <param name="pluginId"></param>
        void DisablePlugin(string pluginId);

        /// <summary>
        /// Lists all registered plugins of the system
        /// </summary>
        ReadOnlyCollection<PluginMetadata> Plugins { get; }

        /// <summary>
        /// Returns metadata for a registered plugin
        /// </summary>
        /// <param name="pluginId"></param>
        /// <returns></returns>
        PluginMetadata GetPluginMetadata(string pluginId);

        /// <summary>
        /// Lists all interfaces that are available in the system
        /// </summary>
        ReadOnlyCollection<DMXInterfaceMetadataContainer> AvailableInterfaces { get; }

        /// <summary>
        /// Lists all interfaces that are available in the system for the gui to usage
        /// </summary>
        ReadOnlyCollection<DMXInterfaceMetadataContainer> AvailableInterfacesInGUI { get; }

        /// <summary>
        /// Lists all interfaces that are used within the current project
        /// </summary>
        ReadOnlyCollection<DMXInterfaceMetadataContainer> UsedInterfaces { get; }

        /// <summary>
        /// Creates and adds a new interface to the system
        /// </summary>
        /// <param name="meta"></param>
        /// <returns></returns>
        DMXInterfaceMetadataContainer AddNewInterface(DMXInterfaceMetadata meta);

        /// <summary>
        /// Removes the interface from the system
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <returns></returns>
        bool DeleteInterface(string interfaceId);

        /// <summary>
        /// Returns true if the interface is available.
        /// returns null if interfaceID is unknown.
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <returns></returns>
        bool? IsInterfaceAvailable(string interfaceId);

        /// <summary>
        /// Updates the interfaces available-flags.
        /// Used to realize a lazy availability row.
        /// </summary>
        void RefreshAllInterfaceAvailability();

        /// <summary>
        /// returns all supported parameters/settings for the interface with <code>interfaceId</code>
        /// returns null if the interface is unknown within this context
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <returns></returns>
        ReadOnlyCollection<DMXInterfaceParameter> GetInterfaceParameters(string interfaceId);

        /// <summary>
        /// returns a specified interface <code>parameter</code>&apos;s value from interface with <code>interfaceId</code>
        /// returns null if the interface is unknown within this context
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        object GetInterfaceParameter(string interfaceId, string parameter);

        /// <summary>
        /// set the <code>parameter</code>&apos;s <code>value</code> for the specified interface <code>interfaceId</code>
        /// returns false if the interface is unknown withing this context or the given <code>value</code> is not valid.
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool SetInterfaceParameter(string interfaceId, string parameter, object value);

        /// <summary>
        /// Tests the parameter on to the given value and returns the validator value
        /// 
        /// throws InvalidInterfaceParameter if not valid, returns false if the interface is unknown
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="parameter"></param>
        /// <param name="value"></param>
        bool TestInterfaceParameter(string interfaceId, string parameter, object value);

        /// <summary>
        /// Returns the DeviceAddress and port of an dmx-out of an interface,
        /// null if the port could not be resolved to a device address.
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        DMXAddress? GetDMXOutAddress(string interfaceId, int port);

        /// <summary>
        /// Returns the DeviceAddress and port of an dmx-in of an interface,
        /// null if the port could not be resolved to a device address.
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        DMXAddress? GetDMXInAddress(string interfaceId, int port);

        /// <summary>
        /// Passing a null address is allowed by the nullable type and presumably clears the
        /// binding. The result is false when the interface or port cannot be resolved.
        /// </summary>
        bool SetDMXOutAddress(string interfaceId, int port, DMXAddress? address);

        /// <summary>
        /// This is the input counterpart of SetDMXOutAddress and takes the same nullable address.
        /// </summary>
        bool SetDMXInAddress(string interfaceId, int port, DMXAddress? address);

        /// <summary>
        /// Enables / Disables the interface according to <code>state</code>.
        /// 
        /// The result code describes the kind of error if the enable/disable
        /// could not be done.
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        EEnableResult SetEnabled(string interfaceId, bool state);

        /// <summary>
        /// Returns the state of the interface
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <returns></returns>
        bool GetEnabled(string interfaceId);

        /// <summary>
        /// Enables / Disables the specified output <code>port</code> of the
        /// interface according to <code>state</code>.
        /// 
        /// W/o any concerns the port will be enabled /disabled regardless if its physical maximum has been reached.
        /// 
        /// The result code describes the kind of error if the enable/disable
        /// could not be done.
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="port"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        EEnableResult SetOutputState(string interfaceId, int port, bool state);

        /// <summary>
        /// Returns the state of the specified port/interface
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        bool GetOutputState(string interfaceId, int port);

        /// <summary>
        /// Returns the state of all given port/interface
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        bool[] GetOutputStates(string interfaceId, params int[] port);

        /// <summary>
        /// Enables / Disables the specified input <code>port</code> of the
        /// interface according to <code>state</code>.
        /// 
        /// W/o any concerns the port will be enabled /disabled regardless if its physical limitation has been reached.
        /// 
        /// The result code describes the kind of error if the enable/disable
        /// could not be done.
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="port"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        EEnableResult SetInputState(string interfaceId, int port, bool state);

        /// <summary>
        /// Returns the state of the specified port/interface
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        bool GetInputState(string interfaceId, int port);

        /// <summary>
        /// Returns the state of all given port/interface
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        bool[] GetInputStates(string interfaceId, params int[] port);

        /// <summary>
        /// Returns the comment of the specified interface port (interfaceId,port)
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="port"></param>
        /// <returns>null if the interface id or the port could not be resolved in the configured state</returns>
        string GetComment(string interfaceId, int port);

        /// <summary>
        /// Sets the comment of the specified interface port (interfaceId,port)
        /// </summary>
        /// <param name="interfaceId"></param>
        /// <param name="port"></param>
        /// <param name="comment"></param>
        /// <returns>false if the interface id or the port could not be resolved in the configured state</returns>
        bool SetComment(string interfaceId, int port, string comment);

        /// <summary>
        /// returns the known extended plugin options of the given interface type.
        /// </summary>
        /// <param name="metadata"></param>
        /// <returns></returns>
        DMXInterfaceSpecialData GetSpecialData(DMXInterfaceMetadata metadata);
    }
}
