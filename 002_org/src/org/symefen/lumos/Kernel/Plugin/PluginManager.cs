using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DMXLIB;
using org.symefen.lumos.Kernel.AssemblyScan;
using org.symefen.lumos.Kernel.DMX;
using org.symefen.lumos.Kernel.Input;
using org.symefen.lumos.Kernel.Input.v2;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Run;
using org.symefen.lumos.Kernel.Settings;

namespace org.symefen.lumos.Kernel.Plugin
{
    /// <summary>
    /// The kernel's plugin manager, found and started by the run manager. Every DMX interface
    /// factory the assembly manager announces is registered (its saved interfaces come back with
    /// it); saved interfaces whose factory is missing stay offline. A plugin is one factory, its ID
    /// the factory's VendorID.
    /// </summary>
    public class PluginManager : AbstractPluginManager, IPluginManager, IManager, IAssemblyListener
    {
        private static readonly object instanceLock = new object();
        private static PluginManager instance;

        /// <summary>
        /// The manager of the current kernel run; after a shutdown the next call gives a new one.
        /// </summary>
        public static PluginManager getInstance()
        {
            lock (instanceLock)
                return instance ?? (instance = new PluginManager());
        }

        private readonly Dictionary<string, PluginMetadata> _plugins = new Dictionary<string, PluginMetadata>();
        private readonly HashSet<string> _disabledPlugins = new HashSet<string>();
        private byte[] _fullOutUniverse = new byte[LumosLIB.Kernel.LumosConstants.MAX_DMX_OUT_CHANNEL + 1];

        private PluginManager()
        {
        }

        public ReadOnlyCollection<Type> ManagerDependencies => new ReadOnlyCollection<Type>(new[]
        {
            typeof(AssemblyManager), typeof(Resource.ResourceManager), typeof(Settings.SettingsManager),
            typeof(Input.v2.InputManager), typeof(InputLayerManager)
        });

        public void initialize()
        {
            initializeManager();
            AssemblyManager.getInstance().registerAssemblyListener(this);
            loadOfflineInterfaces();
        }

        /// <summary>
        /// The DMX-in sources go with this manager; the next one registers its own.
        /// </summary>
        public void shutdown()
        {
            shutdownManager();
            InputManager?.UnregisterSources(InputManager.RegisteredSources.OfType<DMXInInputSource>().ToList());
            lock (instanceLock)
                if (instance == this) instance = null;
        }

        protected override IResourceManager ResourceManager => Resource.ResourceManager.getInstance();

        protected override ISettingsManager SettingsManager => Settings.SettingsManager.getInstance();

        protected override IGUIInputManager InputManager => Input.v2.InputManager.getInstance();

        /// <summary>
        /// The output universe last sent with SendDMXValues (index = channel).
        /// </summary>
        protected override byte[] FullOutUniverse => _fullOutUniverse;

        /// <summary>
        /// DMX-in also feeds the DMX-In special input layer (as far as it has universes).
        /// </summary>
        protected override void OnDMXInChanged(int inaddress, byte[] values)
        {
            var layer = InputLayerManager.getInstance().getSpecialInputLayer(ESpecialInputLayerType.DMX_IN, null) as IDMXInputLayer;
            if (layer == null) return;
            for (int i = 0, a = inaddress - 1; i < values.Length; i++, a++)
                layer.setDMXChannel(a / LumosDMXConstants.UNIVERSE_SIZE, a % LumosDMXConstants.UNIVERSE_SIZE, values[i]);
        }

        public new void SendDMXValues(UniverseEnumeratorFactory enumFac)
        {
            _fullOutUniverse = enumFac.Universe;
            base.SendDMXValues(enumFac);
        }

        #region Plugins

        protected override void AddInterfaceFactoryHook(IDMXInterfaceFactory factory)
        {
            lock (_plugins)
                _plugins[factory.VendorID] = new PluginMetadata(factory.VendorID, factory.VendorID, EPluginType.KERNEL);
        }

        public ReadOnlyCollection<PluginMetadata> Plugins
        {
            get
            {
                lock (_plugins)
                    return _plugins.Values.ToList().AsReadOnly();
            }
        }

        public PluginMetadata GetPluginMetadata(string pluginId)
        {
            PluginMetadata ret;
            lock (_plugins)
                return _plugins.TryGetValue(pluginId, out ret) ? ret : null;
        }

        public bool IsPluginEnabled(string pluginId)
        {
            lock (_plugins)
                return _plugins.ContainsKey(pluginId) && !_disabledPlugins.Contains(pluginId);
        }

        public void EnablePlugin(string pluginId)
        {
            lock (_plugins)
                _disabledPlugins.Remove(pluginId);
            SetPluginInterfacesEnabled(pluginId, true);
        }

        public void DisablePlugin(string pluginId)
        {
            lock (_plugins)
                _disabledPlugins.Add(pluginId);
            SetPluginInterfacesEnabled(pluginId, false);
        }

        private void SetPluginInterfacesEnabled(string pluginId, bool state)
        {
            foreach (var c in UsedInterfaces.Where(c => c.Metadata.VendorID == pluginId))
                SetEnabled(c.Metadata.InterfaceID, state);
        }

        /// <summary>
        /// The kernel has no plugin windows.
        /// </summary>
        public Dictionary<byte[], List<string>> KernelPluginWindows { get; } = new Dictionary<byte[], List<string>>();

        /// <summary>
        /// The kernel emits no assembly.
        /// </summary>
        public byte[] EmitedKernelAssembly => null;

        #endregion

        #region IAssemblyListener

        Type[] IAssemblyListener.ListeningTypes => new[] { typeof(IDMXInterfaceFactory) };

        void IAssemblyListener.scanNewType(Type t, EAssemblyType type)
        {
            initializeInterfaceFactory(t);
        }

        void IAssemblyListener.typeRemoved(Type t, EAssemblyType type)
        {
        }

        #endregion
    }
}
