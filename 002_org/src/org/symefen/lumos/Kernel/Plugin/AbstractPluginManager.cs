/*
 * Manages DMX interface drivers created from plugin factory types. Factories are kept per vendor.
 * The interfaces they create are wrapped in DMXInterfaceBag and kept live by ID. Saved interfaces
 * that no factory lists yet wait in offlineInterfaces until IsInterfaceAvailable can create them.
 * Outgoing values come from FullOutUniverse and go to each output port as whole blocks, change
 * packs or single values. Incoming values are placed by each input port's address into dmxInArray
 * and the per-channel input sources. initializeManager loads the saved configuration and RDM UID,
 * shutdownManager saves everything before disposing interfaces and factories, and a one-shot 50 ms
 * timer watches driver heartbeats.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using DMXLIB;
using LumosLIB.Kernel;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Devices;
using org.symefen.lumos.Kernel.DMX;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Input.v2;
using org.symefen.lumos.Kernel.Mixer;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Run;
using org.symefen.lumos.Kernel.Settings;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using System.Collections.Concurrent;
using System.Timers;
using System.Threading.Tasks;

#endregion

namespace org.symefen.lumos.Kernel.Plugin
{
    /// <summary>
    /// Subclasses supply the resource, input and settings managers and FullOutUniverse. The virtual
    /// hooks (AddInterfaceFactoryHook, CreateNewInterfaceHook, the After...Hook pair,
    /// OnDMXInChanged, createNewRDMInterfaceHook) are empty here and let them observe factory
    /// registration, interface creation, sending and DMX-in changes.
    /// </summary>
    public abstract class AbstractPluginManager : AbstractManagerAndService
    {
        #region Fields

        /// <summary>
        /// One DMXInInputSource per input channel. Index (universe - 1) * UNIVERSE_SIZE + (address
        /// - 1) holds that channel, so the DMX-in paths index it with 0-based absolute addresses.
        /// syncronizeInputStuff keeps the count at InputUniversesAvailable * UNIVERSE_SIZE.
        /// </summary>
        private readonly List<DMXInInputSource> _inputSources = new List<DMXInInputSource>();

        #region DMX Interfaces

        /// <summary>
        /// RDM controller UID handed to every RDM interface; set by loadRDMUID from the saved
        /// DeviceID or a newly generated one.
        /// </summary>
        private readonly LumosLIB.Tools.WriteOnce<RDMUID> _rdmUid = new LumosLIB.Tools.WriteOnce<RDMUID>("RDMUID", true, default(RDMUID));

        /// <summary>
        /// Registered factories keyed by VendorID, each wrapped in a FactoryTimeoutDecorator. The
        /// dictionary is also the lock object for factory access, and wherever both locks are taken
        /// it is taken before offlineInterfaces.
        /// </summary>
        private readonly Dictionary<string, FactoryTimeoutDecorator> interfaceFactorys =
            new Dictionary<string, FactoryTimeoutDecorator>();

        /// <summary>
        /// Live interfaces keyed by InterfaceID. Because it is a ConcurrentDictionary, most readers
        /// use TryGetValue without a lock, while creation runs under the factory lock.
        /// </summary>
        private readonly ConcurrentDictionary<string, DMXInterfaceBag> _dmxInterfaces =
            new ConcurrentDictionary<string, DMXInterfaceBag>();

        /// <summary>
        /// Saved interfaces that are not live, keyed by InterfaceID, each with its saved enable
        /// state and per-port addresses and states. Every access locks the dictionary itself. The
        /// getters and setters below fall back to these entries when an ID is not in
        /// _dmxInterfaces.
        /// </summary>
        private readonly Dictionary<string, OfflineDMXInterfaceMetadata> offlineInterfaces =
            new Dictionary<string, OfflineDMXInterfaceMetadata>();

        /// <summary>
        /// Port comments keyed as "InterfaceID#port"; DeleteInterface removes every key carrying
        /// that interface prefix.
        /// </summary>
        private readonly Dictionary<string, string> _comments = new Dictionary<string, string>();
        /// <summary>
        /// Static parameter values shared by all interfaces of one model, keyed as
        /// "VendorID#ModelID#ParameterName". Filled from the saved file and from live interfaces
        /// just before saving, and applied to new interfaces in loadConfigForInterface.
        /// </summary>
        private readonly Dictionary<string, object> _staticParameters = new Dictionary<string, object>();

        /// <summary>
        /// Received DMX-in values by absolute input address, each stored with its source: an
        /// interface bag or the IValueSource passed to SetDMXInValue.
        /// </summary>
        private readonly DMXUniverseArray dmxInArray = new DMXUniverseArray();

        #endregion

        /// <summary>
        /// Configuration tree read in initializeManager, or null when no file existed.
        /// loadInterfaces, loadConfigForInterface and loadOfflineInterfaces read saved interfaces
        /// from it, and saveOfflineInterfaces copies saved parameters out of it.
        /// </summary>
        private LumosResource loadedResource = null;

        /// <summary>
        /// Set only when the Windows PowerModeChanged handler was attached, so shutdownManager
        /// detaches only what was attached.
        /// </summary>
        private bool _powerModeEventHandlerRegistered = false;

        /// <summary>
        /// Level 2 Interface Heartbeat
        /// </summary>
        private readonly System.Timers.Timer _heartbeatTimer =
            new System.Timers.Timer {Interval = HEARTBEAT_INTERVAL_MS, AutoReset = false};
        #endregion

        #region Metadata
        /// <summary>
        /// Interfaces reported as passive by GetSpecialData, as "VendorID#ModelID" keys. The list
        /// is empty, so the base GetSpecialData reports every interface as not passive.
        /// </summary>
        private static readonly ReadOnlyCollection<string> PASSIVE_INTERFACES = new List<string>().AsReadOnly();
        /// <summary>
        /// Heartbeat tick length. 1000 / 50 gives 20 ticks per second, the unit that
        /// ProcessHeartbeat and Interface_Heartbeat count in.
        /// </summary>
        private const int HEARTBEAT_INTERVAL_MS = 50;
        /// <summary>
        /// Longest wait, in milliseconds, for each driver call that DMXInterfaceBag runs on a
        /// worker task. When it expires the call keeps running and the caller sees a timeout.
        /// </summary>
        private const int INTERFACE_TIMEOUT = 1500;
        #region Files

        /// <summary>
        /// Name and tree type of the configuration resource loaded in initializeManager and
        /// rewritten in saveEverythingIntoApplicationStore.
        /// </summary>
        private static readonly LumosResourceMetadata interfaceSettingsFile =
            new LumosResourceMetadata("DMXInterfaceConfig.xml", ELumosResourceType.MANAGED_TREE);

        #endregion
        #region Database / Application Store Stuff

        /// <summary>
        /// Its 16-byte array is used as both the AES key and the IV in ProcessChallenge.
        /// </summary>
        private static readonly Guid EXCHANGE_GUID = new Guid("{00000000-0000-0000-0000-000000000000}");

        #endregion

        #endregion

        #region Ctor

        /// <summary>
        /// The timer is only wired up here. It first starts when CreateNewInterfaceInstance
        /// registers an interface that has a heartbeat.
        /// </summary>
        protected AbstractPluginManager() : base(true)
        {
            _heartbeatTimer.Elapsed += HeartbeatTimer_Elapsed;
        }

        #endregion

        #region Managers

        /// <summary>
        /// Supplied by the subclass. When it is null, initializeManager and
        /// saveEverythingIntoApplicationStore log a fatal message and neither load nor save
        /// anything.
        /// </summary>
        protected abstract IResourceManager ResourceManager { get; }

        /// <summary>
        /// May be null; input sources are then neither created nor fed by ProcessDMXInChanged.
        /// </summary>
        protected abstract IGUIInputManager InputManager { get; }

        /// <summary>
        /// Read only by GlobalHeartbeatEnable, which treats a null manager as disabled.
        /// </summary>
        protected abstract ISettingsManager SettingsManager { get; }

        #endregion

        #region Synchronize Input

        /// <summary>
        /// IDs of the interfaces SuspendInterfaces disabled, so that ResumeInterfaces re-enables
        /// only those. Also the lock object for both methods.
        /// </summary>
        private readonly HashSet<string> _enabledBeforeSuspend = new HashSet<string>();

        /// <summary>
        /// Gates only heartbeat restarts; counting in ProcessHeartbeat goes on regardless. A
        /// missing manager and a missing setting both read as false.
        /// </summary>
        private bool GlobalHeartbeatEnable
        {
            get
            {
                bool? val = SettingsManager?.getSetting<bool?>(ESettingsType.APPLICATION, "DMX.GLOBAL_ENABLE_HEARTBEAT",
                    false);

                return val ?? false;
            }
        }

        /// <summary>
        /// Grows or shrinks _inputSources to InputUniversesAvailable universes without touching
        /// existing entries. The nested loop walks every index from 0 upward, skips indices that
        /// already exist, and creates and registers the rest. With 2 universes, addi ends at 2 *
        /// UNIVERSE_SIZE - 1 and is bumped to the wanted count. Every source at or past that index
        /// is then unregistered and removed, working from the end so RemoveAt leaves the earlier
        /// indices unchanged.
        /// </summary>
        private void syncronizeInputStuff()
        {
            var im = InputManager;
            // Without an input manager nothing is registered or removed, and the list stays as it
            // was.
            if (im == null) return;
            int addi = -1;
            for (int universe = 1; universe <= InputUniversesAvailable; universe++)
            {
                for (int address = 1; address <= LumosDMXConstants.UNIVERSE_SIZE; address++)
                {
                    addi = ((universe - 1)*LumosDMXConstants.UNIVERSE_SIZE) + (address - 1);
                    // Indices below Count already have a source from an earlier run. Because
                    // indices are visited in order, each new source is appended exactly at its own
                    // index.
                    if (addi < _inputSources.Count)
                        continue;

                    var s = new DMXInInputSource(address, universe);
                    _inputSources.Add(s);
                    im.RegisterSource(s);
                }
            }

            // addi is the last index visited, so adding one gives the wanted count. With zero
            // universes the loop never runs, addi goes from -1 to 0, and every source is removed.
            addi++;
            for (int i = _inputSources.Count - 1; i >= addi; i--)
            {
                var s = _inputSources[i];
                _inputSources.RemoveAt(i);
                im.UnregisterSource(s, true);
            }
        }

        /// <summary>
        /// Number of Available Input Universes
        /// </summary>
        protected virtual int InputUniversesAvailable => 2;

        #endregion

        #region DMX-In various methods and handlers

        protected byte[] FullInUniverse => dmxInArray.ToArray();

        private void Interface_DMXInChanged(object sender, DMXInChangedEventArgs<byte[]> args)
        {
            ProcessDMXInChanged(args.InterfaceID, args.Port, args.Address, args.Value);
        }

        /// <summary>
        /// The array event and the single-value event both end in ProcessDMXInChanged; the single
        /// byte becomes a one-element params array.
        /// </summary>
        private void Interface_DMXInSingleChanged(object sender, DMXInChangedEventArgs<byte> args)
        {
            ProcessDMXInChanged(args.InterfaceID, args.Port, args.Address, args.Value);
        }

        /// <summary>
        /// Maps values reported by an interface port into the absolute DMX-in space. The port's
        /// configured in address plus the reported address gives the first absolute address. For
        /// example, in address 513 and reported address 0 write to 513, 514 and so on in
        /// dmxInArray. OnDMXInChanged is told next. The same values then go to the input sources
        /// starting at 0-based index 512, stopping at the end of _inputSources.
        /// </summary>
        private void ProcessDMXInChanged(string interfaceId, int port, int address, params byte[] values)
        {
            // Null or empty input changes nothing and does not even call the hook.
            if (values == null || values.Length == 0) return;
            DMXInterfaceBag interf;
            // Values are ignored for unknown interfaces and for ports that are not receiving:
            // interface not working or disabled, no in address, or input state off.
            if (!_dmxInterfaces.TryGetValue(interfaceId, out interf) || !interf.DoReceiveValues(port))
                return;

            int dmxInAdd = interf.GetDMXInAddressInt(port);
            dmxInAdd += address;
            var di = dmxInAdd;
            // Grows the array so that the last written address, first + count - 1, exists before
            // the writes.
            dmxInArray.EnsureCapacity((di + values.Length) - 1);
            for (int i = 0; i < values.Length; i++)
            {
                // The bag is recorded as the value source. The last argument is false here, while
                // SetDMXInValue passes true.
                dmxInArray.setDMXValue(di++, values[i], interf, false);
            }

            OnDMXInChanged(dmxInAdd, values);

            int dmxInAdd0 = dmxInAdd - 1;
            if (InputManager != null)
            {
                // i is the exclusive end, capped at the number of input sources, so values past
                // the configured input universes reach only dmxInArray. k walks the value array
                // alongside j.
                for (int i = Math.Min(dmxInAdd0 + values.Length, _inputSources.Count), j = dmxInAdd0, k = 0;
                    j < i;
                    j++, k++)
                {
                    SetDMXInInputValueNoBoundsCheck(j, values[k]);
                }
            }
        }

        /// <summary>
        /// Writes one DMX-in value for a source other than an interface. address is 1-based and
        /// checked against MAX_DMX_IN_CHANNEL, so the matching input source index is address - 1.
        /// </summary>
        public void SetDMXInValue(int address, byte value, IValueSource source)
        {
            if (address < 1 || address > LumosConstants.MAX_DMX_IN_CHANNEL)
                throw new ArgumentOutOfRangeException(nameof(address));
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            dmxInArray.setDMXValue(address, value, source, true);

            OnDMXInChanged(address, new byte[] {value});

            // Addresses past the configured input universes are still stored in dmxInArray but
            // have no input source.
            if (address <= _inputSources.Count)
                SetDMXInInputValueNoBoundsCheck(address - 1, value);
        }

        /// <summary>
        /// address is a 0-based index into _inputSources; both callers keep it below Count.
        /// </summary>
        private void SetDMXInInputValueNoBoundsCheck(int address, byte value)
        {
            var inSource = _inputSources[address];
            inSource.SetDMXIn(value);
        }

        /// <summary>
        /// Holds a usable value once loadRDMUID has run in initializeManager.
        /// </summary>
        private RDMUID BrisaBexRDMUID => _rdmUid.Value;

        /// <summary>
        /// True when any live interface reports RDM support; offline interfaces are not considered.
        /// </summary>
        public bool HasRDMInterface => _dmxInterfaces.Values.Any(c => c.HasRDM);

        /// <summary>
        /// Gives a new RDM interface the controller UID. CreateNewInterfaceInstance calls this
        /// before the driver's initialize().
        /// </summary>
        private void createNewRDMInterface(IRDMInterface rdm)
        {
            if (rdm == null)
                return;

            rdm.ControllerUID = BrisaBexRDMUID;

            createNewRDMInterfaceHook(rdm);
        }

        protected virtual void createNewRDMInterfaceHook(IRDMInterface rdm)
        {
        }

        /// <summary>
        /// Reuses the DeviceID saved under "RDMUID" when its top byte equals
        /// SYMEFEN3_DEVICE_ID_PREFIX. Otherwise it generates a new one, as it also does with no
        /// saved value or no loaded resource. It must run after loadedResource is set, which
        /// initializeManager ensures.
        /// </summary>
        private void loadRDMUID()
        {
            bool create = true;
            var item = loadedResource?.ManagedData?.GetChild("RDMUID");
            if (item != null && item.hasValue<uint>("DeviceID"))
            {
                uint value = item.getValue<uint>("DeviceID");
                // Shifting right by 24 and casting to byte isolates the top 8 bits, where the
                // prefix lives.
                if ((byte) (value >> 24) == LumosConstants.SYMEFEN3_DEVICE_ID_PREFIX)
                {
                    create = false;
                    _rdmUid.Value = new RDMUID(LumosConstants.DMXCP_MANUFACTURER_ID, value);
                    log.Debug("Loaded RDM UID: {0}", BrisaBexRDMUID);
                }
                else
                    log.Warn(
                        "High Byte of Loaded RDM DeviceID 0x{0:X8} doesn't match BrisaBex 3 High Byte. New ID will be generated.",
                        value);
            }

            if (create)
            {
                var r = new Random();
                // Next(1 << 24) yields 0..16777215 for the low 24 bits. The prefix is then ORed
                // into the top byte, so a saved generated ID always passes the check above on the
                // next load.
                uint value = (uint) r.Next(1<<24);
                value |= (uint) LumosConstants.SYMEFEN3_DEVICE_ID_PREFIX << 24;
                _rdmUid.Value = new RDMUID(LumosConstants.DMXCP_MANUFACTURER_ID, value);
                log.Info("Generated RDM UID: {0}", BrisaBexRDMUID);
            }
        }

        /// <summary>
        /// Only DeviceID is written. Loading always pairs it with DMXCP_MANUFACTURER_ID.
        /// </summary>
        private ManagedTreeItem saveRDMUID()
        {
            var item = new ManagedTreeItem("RDMUID");
            item.setValue("DeviceID", BrisaBexRDMUID.DeviceID);

            return item;
        }

        /// <summary>
        /// Returns null when the interface is not live or does not implement IRDMInterface;
        /// otherwise returns the driver's discovery result for that port.
        /// </summary>
        public ICollection<RDMUID> DiscoverDevices(string interfaceId, int port, bool full)
        {
            DMXInterfaceBag interf;
            if (!_dmxInterfaces.TryGetValue(interfaceId, out interf))
                return null;

            var rdm = interf.Interface as IRDMInterface;
            return rdm != null ? rdm.PerformDiscovery(port, full) : null;
        }

        public virtual DMXInterfaceSpecialData GetSpecialData(DMXInterfaceMetadata meta)
        {
            bool passive = PASSIVE_INTERFACES.Contains(meta.VendorID + "#" + meta.ModelID);
            return new DMXInterfaceSpecialData(passive);
        }

        #endregion

        #region DMX-In Data Provider

        /// <summary>
        /// Current output frame read by every send path. A port's values are taken from index add
        /// onward, where add is the port's absolute out address.
        /// </summary>
        protected abstract byte[] FullOutUniverse { get; }

        #endregion

        #region Interface Management

        /// <summary>
        /// Search and initialize DMX Interface Factories
        /// </summary>
        /// <param name="t"></param>
        protected void initializeInterfaceFactory(Type t)
        {
            // Only concrete classes that implement IDMXInterfaceFactory and have a public
            // parameterless constructor are used; other types are ignored without logging.
            if (t.IsClass && !t.IsAbstract && ReflectionTools.implementsInterface(t, typeof (IDMXInterfaceFactory)))
            {
                //Has empty contructor?
                if (ReflectionTools.hasEmptyPublicConstructor(t, false))
                {
                    // Held across creation, initialize and loadInterfaces, so restored interfaces
                    // are created while no other thread can read or change the factory list.
                    lock (interfaceFactorys)
                    {
                        IDMXInterfaceFactory factory = (IDMXInterfaceFactory) Activator.CreateInstance(t, false);
                        //create timeout version of it
                        FactoryTimeoutDecorator deco = new FactoryTimeoutDecorator(factory);
                        deco.Logger = new DMXLIBLogAdapter(LumosLogger.getInstance(factory.GetType()));
                        // Largest TimeoutInMs among the FactoryTimeoutAttributes on the factory
                        // type, or 0 when there are none. It can only raise the decorator's
                        // timeout, never lower it.
                        int timeout = factory.GetType().GetCustomAttributes(true).OfType<FactoryTimeoutAttribute>().Select(c => c.TimeoutInMs).DefaultIfEmpty(0).Max();
                        if (timeout > deco.Timeout) deco.Timeout = timeout;
                        //Register it.
                        try
                        {
                            // One factory per VendorID; a second factory for the same vendor is
                            // logged and not used. The decorator is registered before
                            // loadInterfaces runs, because CreateNewInterfaceInstance looks the
                            // factory up by vendor and would find nothing otherwise.
                            if (!interfaceFactorys.ContainsKey(deco.VendorID))
                            {
                                interfaceFactorys.Add(deco.VendorID, deco);
                                AddInterfaceFactoryHook(deco);
                                deco.initialize();
                                log.Debug("Successfully registered IDMXInterfaceFactory: {0}, Plugin DLL: {1}", t.Name,
                                    Path.GetFileName(ReflectionTools.GetFileLocation(t.Assembly)));
                                bool ok = loadInterfaces(deco);

                                if (ok)
                                    log.Debug(
                                        "Successfully loaded Interfaces from IDMXInterfaceFactory: {0}, Plugin DLL: {1}",
                                        t.Name,
                                        Path.GetFileName(ReflectionTools.GetFileLocation(t.Assembly)));
                            }
                            else
                                log.Error(
                                    "Unable to register Second IDMXInterfaceFactory {1} for VendorID {0}. PluginDLL: {2}",
                                    deco.VendorID,
                                    t.Name, Path.GetFileName(ReflectionTools.GetFileLocation(t.Assembly)));
                        }
                        catch (TimeoutException e)
                        {
                            // A timeout in initialize or during loading leaves the factory
                            // registered, since it was added first; only a warning is logged.
                            log.Warn("Timeout Exception when using IDMXInterfaceFactory: {0}, Plugin DLL: {1}", e,
                                t.Name,
                                Path.GetFileName(ReflectionTools.GetFileLocation(t.Assembly)));
                        }
                    }
                }
            }
        }

        protected virtual void AddInterfaceFactoryHook(IDMXInterfaceFactory factory)
        {
        }

        /// <summary>
        /// Collects, per factory, the interfaces it can create now plus those it only supports, the
        /// latter flagged UnusableInterface. A factory that throws or times out is logged and
        /// skipped, so the list can be partial.
        /// </summary>
        public virtual ReadOnlyCollection<DMXInterfaceMetadataContainer> AvailableInterfaces
        {
            get
            {
                List<DMXInterfaceMetadataContainer> list =
                    new List<DMXInterfaceMetadataContainer>();

                lock (interfaceFactorys)
                {
                    foreach (IDMXInterfaceFactory factory in interfaceFactorys.Values)
                    {
                        try
                        {
                            var f = factory.Interfaces;
                            list.AddRange(f.NullToEmpty().Select(c => new DMXInterfaceMetadataContainer(c)));

                            f = factory.SupportedInterfaces;
                            list.AddRange(f.NullToEmpty().Select(c =>
                            {
                                var t = new DMXInterfaceMetadataContainer(c);
                                t.UnusableInterface = true;
                                return t;
                            }));
                        }
                        catch (TimeoutException e)
                        {
                            log.Warn("Timeout Exception when getting Interfaces from Factory {0}.", e,
                                factory.VendorID);
                        }
                        catch (Exception e)
                        {
                            log.Error("Error when getting Interfaces from Factory {0}.", e, factory.VendorID);
                        }
                    }
                }

                return list.AsReadOnly();
            }
        }

        public virtual ReadOnlyCollection<DMXInterfaceMetadataContainer> AvailableInterfacesInGUI => null;

        /// <summary>
        /// Three-way answer. A live interface gives true when it is generic or working. An offline
        /// one gives true only if its factory now lists it and creation succeeds, and false
        /// otherwise. An ID that is neither live nor offline gives null.
        /// </summary>
        public virtual bool? IsInterfaceAvailable(string interfaceId)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
                return interf.Metadata.GenericInterface || interf.Working;

            //Create non-generic interface if available
            lock (interfaceFactorys)
            lock (offlineInterfaces)
            {
                if (offlineInterfaces.ContainsKey(interfaceId))
                {
                    OfflineDMXInterfaceMetadata off = offlineInterfaces[interfaceId];

                    lock (interfaceFactorys)
                    {
                        if (!interfaceFactorys.ContainsKey(off.Metadata.VendorID))
                            return false;

                        FactoryTimeoutDecorator factory = interfaceFactorys[off.Metadata.VendorID];
                        try
                        {
                            // The factory lists a generic interface by its base ID, without the
                            // instance number; the instance keeps its saved number.
                            string id = off.Metadata.GenericInterface
                                ? DMXInterfaceMetadata.CreateID(off.Metadata.VendorID, off.Metadata.SerialNr)
                                : interfaceId;
                            var meta =
                                factory.Interfaces.NullToEmpty()
                                    .FirstOrDefault(c => c.InterfaceID.Equals(id));

                            if (meta == null) return false;

                            // A generic match is cloned so the factory's listed metadata gets no
                            // instance number. The saved number is passed along, so the instance
                            // keeps its old ID when that ID is free.
                            var container = CreateNewInterfaceInstance(
                                off.Metadata.GenericInterface ? meta.Clone(false) : meta,
                                off.Metadata.GenericInstanceNumber);
                            if (container != null)
                            {
                                // Only a successful creation removes the offline entry.
                                // loadConfigForInterface has already applied the entry's settings
                                // during creation, so removing it earlier would lose them.
                                offlineInterfaces.Remove(interfaceId);
                                return true;
                            }
                        }
                        catch (TimeoutException e)
                        {
                            log.Warn("Timeout Exception when getting Interfaces from Factory {0}.", e,
                                off.Metadata.VendorID);
                        }
                    }

                    return false;
                }
            }

            return null;
        }

        /// <summary>
        /// Tries to bring every offline interface online. The IDs are copied with ToList first,
        /// because each successful IsInterfaceAvailable removes an entry from offlineInterfaces
        /// during the loop.
        /// </summary>
        public void RefreshAllInterfaceAvailability()
        {
            lock (interfaceFactorys)
            lock (offlineInterfaces)
            {
                foreach (string id in offlineInterfaces.Values.Select(c => c.Metadata.InterfaceID).ToList())
                {
                    IsInterfaceAvailable(id);
                }
            }
        }

        /// <summary>
        /// Default addresses for an interface without saved settings. The n-th output port gets
        /// universe n, channel 1, and the n-th input port likewise, with outputs and inputs counted
        /// separately. Ports past MAX_DMX_OUT_UNIVERSES or MAX_DMX_IN_UNIVERSES get no address and
        /// stay silent until one is set.
        /// </summary>
        private void assignDMXAddress(DMXInterfaceBag bag)
        {
            int inUniverse = 0;
            int outUniverse = 0;
            DMXInterfaceMetadata meta = bag.Metadata;
            foreach (DMXPortMetadata port in meta.PortMetadata)
            {
                if (port.IsOutput && ++outUniverse <= LumosDMXConstants.MAX_DMX_OUT_UNIVERSES)
                    bag.SetDMXOutAddress(port.Port, DMXAddress.FromStringSingle(outUniverse + ".1"));

                if (port.IsInput && ++inUniverse <= LumosDMXConstants.MAX_DMX_IN_UNIVERSES)
                    bag.SetDMXInAddress(port.Port, DMXAddress.FromStringSingle(inUniverse + ".1"));
            }
        }

        /// <summary>
        /// Creates a new Interface out of an Interface Metadata
        /// </summary>
        /// <param name="meta">Description of new Interface</param>
        /// <returns></returns>
        public virtual DMXInterfaceMetadataContainer AddNewInterface(DMXInterfaceMetadata meta)
        {
            // If the metadata belongs to an offline interface, that saved instance is brought
            // online first and its container returned, keeping its saved settings. Otherwise, or
            // if that fails, a fresh instance is created.
            lock (interfaceFactorys)
            lock (offlineInterfaces)
            {
                if (offlineInterfaces.ContainsKey(meta.InterfaceID))
                {
                    bool? res = IsInterfaceAvailable(meta.InterfaceID);
                    if (res ?? false)
                    {
                        var ex = UsedInterfaces.SingleOrDefault(c => c.Metadata.InterfaceID.Equals(meta.InterfaceID));
                        if (ex != null)
                            return ex;
                    }
                }
            }

            return CreateNewInterfaceInstance(meta);
        }

        /// <summary>
        /// Creates, checks and registers one live interface and returns its container, or null on
        /// any failure. In order, it: picks a free generic instance number; lets the factory create
        /// the driver; authenticates it if asked; runs the hook and RDM setup; initializes;
        /// registers the bag and its events; starts the heartbeat timer; applies saved or default
        /// settings; and pushes the current frame if enabled. The factory lock is held throughout,
        /// so two creations cannot pick the same instance number.
        /// </summary>
        private DMXInterfaceMetadataContainer CreateNewInterfaceInstance(DMXInterfaceMetadata meta,
            int? instance = null)
        {
            lock (interfaceFactorys)
            {
                if (interfaceFactorys.ContainsKey(meta.VendorID))
                {
                    FactoryTimeoutDecorator factory = interfaceFactorys[meta.VendorID];
                    IDMXInterface instanz = null;
                    DMXInterfaceBag bag = null;
                    try
                    {
                        //calculate free instance number
                        if (meta.GenericInterface)
                        {
                            // Metadata that already carries a number belongs to an existing
                            // instance; cloning leaves that instance's metadata unchanged.
                            if (meta.GenericInstanceNumber != null)
                            {
                                log.Warn("Creating Interface from already used Metadata: {0}, {1}", meta,
                                    new System.Diagnostics.StackTrace(true));
                                meta = meta.Clone(false);
                            }

                            // Starts at the requested number, or 0 if none, and counts up to the
                            // first ID not in _dmxInterfaces. For example, with instances 0 and 1
                            // live and none requested, the new one gets 2; a requested 5 that is
                            // free stays 5.
                            int free = instance ?? 0;
                            while (_dmxInterfaces.Keys.Any(
                                c => c == DMXInterfaceMetadata.CreateID(meta.VendorID, meta.SerialNr, free)))
                                free++;
                            meta.GenericInstanceNumber = free;
                        }

                        instanz = factory.CreateInterface(meta);
                        if (instanz != null)
                        {
                            instanz.Logger = new DMXLIBLogAdapter(LumosLogger.getInstance(instanz.GetType()));

                            // Challenge exchange. A random 16-byte GUID goes to the driver, which
                            // returns its own challenge, and both are run through
                            // ProcessChallenge. Given its own processed challenge, the driver must
                            // return our processed challenge. On a mismatch the driver is disposed
                            // and null is returned before anything is registered.
                            if ((instanz.Options & EDMXInterfaceOptions.SUPPORT_AUTHENTICATION) ==
                                EDMXInterfaceOptions.SUPPORT_AUTHENTICATION)
                            {
                                //Authenticate Interface
                                byte[] message = Guid.NewGuid().ToByteArray();
                                byte[] answer = instanz.ExchangeChallenges(message);
                                message = ProcessChallenge(message);
                                answer = ProcessChallenge(answer);

                                if (message.EqualsContent(instanz.Authenticate(answer)))
                                    log.Debug("Successfully authenticated Interface {0}", instanz.Metadata);
                                else
                                {
                                    log.Warn("Unable to authenticate Interface {0}. Dropping Interface.",
                                        instanz.Metadata);
                                    try
                                    {
                                        instanz.Dispose();
                                    }
                                    catch
                                    {
                                    }
                                    instanz = null;
                                    return null;
                                }
                            }

                            // The hook and RDM setup run before initialize(), so the controller
                            // UID is already set when the driver starts.
                            CreateNewInterfaceHook(instanz);

                            var rdmi = instanz as IRDMInterface;
                            if (rdmi != null)
                            {
                                createNewRDMInterface(rdmi);
                                // A disagreement between the HasRDM flag and the implemented
                                // interface is only logged; RDM setup follows the IRDMInterface
                                // check alone.
                                if (!instanz.Metadata.HasRDM)
                                    log.Warn("Interface {0} claimed NOT to have RDM but does implement IRDMInterface!",
                                        meta.ToDisplayString());
                            }
                            else
                            {
                                if (instanz.Metadata.HasRDM)
                                    log.Error("Interface {0} claimed to have RDM but does not implement IRDMInterface!",
                                        meta.ToDisplayString());
                            }

                            instanz.initialize();

                            bag = new DMXInterfaceBag(instanz);
                            _dmxInterfaces[instanz.Metadata.InterfaceID] = bag;
                            bag.DMXInterfaceEnabledChanged += OnDmxInterfaceEnabledChanged;


                            // Starts the 50 ms heartbeat ticks if they were stopped;
                            // ProcessHeartbeat keeps re-arming the timer while any heartbeat
                            // interface exists.
                            if (bag.HasHeartbeat) _heartbeatTimer.Enabled = true;

                            instanz.DMXInChanged += Interface_DMXInChanged;
                            instanz.DMXInSingleChanged += Interface_DMXInSingleChanged;

                            // Saved settings take precedence; default addresses are assigned only
                            // when loadConfigForInterface found nothing for this interface.
                            if (!loadConfigForInterface(bag, instance))
                            {
                                assignDMXAddress(bag);
                            }

                            // An interface enabled by its settings gets the whole current frame at
                            // once instead of waiting for the next changes.
                            if (bag.GetEnabled()) SendAllDMXValues(instanz.Metadata.InterfaceID);

                            return new DMXInterfaceMetadataContainer(bag.Metadata);
                        }
                        log.Warn("Interface Factory returned null Interface when creating {0}", meta.ToDisplayString());
                    }
                    catch (TimeoutException e)
                    {
                        log.Error("Interface Factory Timeout when creating {0}", e, meta.ToDisplayString());
                    }
                    catch (Exception e)
                    {
                        log.Error("Error when creating Interface Instance for Interface {0}.", e, meta.ToDisplayString());
                        // Rollback after a failure past registration. Casting to ICollection makes
                        // Remove delete the entry only while it still maps to this bag. Handlers
                        // are then detached and the driver disposed, and any dispose error is
                        // swallowed.
                        if (instanz != null)
                        {
                            if (bag != null)
                            {
                                ((ICollection<KeyValuePair<string, DMXInterfaceBag>>) _dmxInterfaces).Remove(
                                    new KeyValuePair<string, DMXInterfaceBag>(instanz.Metadata.InterfaceID, bag));
                                bag.DMXInterfaceEnabledChanged -= OnDmxInterfaceEnabledChanged;
                                instanz.DMXInChanged -= Interface_DMXInChanged;
                                instanz.DMXInSingleChanged -= Interface_DMXInSingleChanged;
                            }
                            try
                            {
                                instanz.Dispose();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Forwards a bag's enable change to the manager's event, passing on the bag's sender,
        /// which is the interface metadata.
        /// </summary>
        private void OnDmxInterfaceEnabledChanged(object sender,
            DMXInterfaceEnabledChangedEventArgs dmxInterfaceEnabledChangedEventArgs)
        {
            DMXInterfaceEnabledChanged?.Invoke(sender, dmxInterfaceEnabledChangedEventArgs);
        }

        protected virtual void CreateNewInterfaceHook(IDMXInterface newInstance)
        {
        }

        /// <summary>
        /// Removes a live interface, detaching its handlers and disposing it, plus any offline
        /// entry with the same ID, and drops all of its port comments. Returns true if either
        /// existed.
        /// </summary>
        public virtual bool DeleteInterface(string interfaceId)
        {
            bool ret = false;
            DMXInterfaceBag instance;

            if (_dmxInterfaces.TryRemove(interfaceId, out instance))
            {
                try
                {
                    instance.DMXInterfaceEnabledChanged -= OnDmxInterfaceEnabledChanged;
                    instance.Interface.DMXInChanged -= Interface_DMXInChanged;
                    instance.Interface.DMXInSingleChanged -= Interface_DMXInSingleChanged;
                    instance.Interface.Dispose();
                }
                catch (Exception e)
                {
                    // A dispose failure is logged at debug level, and the interface still counts
                    // as deleted.
                    log.Debug("Exception when disposing Interface", e);
                }
                ret = true;
            }

            lock (offlineInterfaces)
            {
                if (offlineInterfaces.ContainsKey(interfaceId))
                {
                    offlineInterfaces.Remove(interfaceId);
                    ret = true;
                }
            }

            // Delete all comments for all ports...
            var commentsToDelete = _comments.Keys.Where(c => c.StartsWith(interfaceId + "#")).ToList();
            // Keys are collected first because removing entries while enumerating _comments would
            // throw. The "#" suffix stops an ID that is a prefix of another, like "A" and "AB",
            // from matching the other's comments.
            commentsToDelete.ForEach(c => _comments.Remove(c));

            return ret;
        }

        /// <summary>
        /// Returns an entire list of Interfaces with PluginManager Specific Data (such as Enabled State)
        /// </summary>
        public virtual ReadOnlyCollection<DMXInterfaceMetadataContainer> UsedInterfaces
        {
            // Refreshes availability first, so offline interfaces whose factory now lists them
            // appear in the live part of the result. Live entries report Working, per-port byte
            // counts and heartbeat statistics, which are null without a heartbeat. Offline entries
            // are always marked unavailable.
            get
            {
                RefreshAllInterfaceAvailability();
                List<DMXInterfaceMetadataContainer> list =
                    new List<DMXInterfaceMetadataContainer>();

                // Add Existing Interfaces
                list.AddRange(_dmxInterfaces.Values.Select(c =>
                {
                    var t = new DMXInterfaceMetadataContainer(c.Metadata);
                    t.Available = c.Working;
                    t.PortUsage = c.PortUsage;
                    t.HeartbeatsRecieved = c.HasHeartbeat ? (long?) c.HeartbeatsRecieved : null;
                    t.HeartbeatRestarts = c.HasHeartbeat ? (int?) c.HeartbeatRestarts : null;
                    return t;
                }));

                // Add all offline Interfaces
                lock (offlineInterfaces)
                {
                    list.AddRange(offlineInterfaces.Values.Select(c =>
                    {
                        var t = new DMXInterfaceMetadataContainer(c.Metadata);
                        t.Available = false;
                        return t;
                    }));
                }
                return list.AsReadOnly();
            }
        }

        /// <summary>
        /// Returns null for interfaces that are not live; offline interfaces expose no parameters.
        /// </summary>
        public virtual ReadOnlyCollection<DMXInterfaceParameter> GetInterfaceParameters(string interfaceId)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
                return interf.Parameters.ToList().AsReadOnly();

            return null;
        }

        public virtual object GetInterfaceParameter(string interfaceId, string parameter)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
                return interf.GetParameter(parameter);

            return null;
        }

        /// <summary>
        /// Goes through the bag's 1500 ms wait. Returns false on timeout, for an unknown interface,
        /// or when the driver refuses.
        /// </summary>
        public virtual bool SetInterfaceParameter(string interfaceId, string parameter, object value)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
                return interf.SetParameter(parameter, value);

            return false;
        }

        /// <summary>
        /// The test runs directly on the calling thread, without the timeout wrapper that
        /// SetParameter uses.
        /// </summary>
        public virtual bool TestInterfaceParameter(string interfaceId, string parameter, object value)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
                return interf.TestParameter(parameter, value);

            return false;
        }

        /// <summary>
        /// Live interfaces answer from the bag, and offline ones from their saved output settings.
        /// An offline port without settings, or any other ID, ends in NotRegisteredException.
        /// </summary>
        public virtual DMXAddress? GetDMXOutAddress(string interfaceId, int port)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
            {
                return interf.GetDMXOutAddress(port);
            }

            lock (offlineInterfaces)
            {
                OfflineDMXInterfaceMetadata meta;
                OfflineDMXInterfacePortSettings sett;
                if (offlineInterfaces.TryGetValue(interfaceId, out meta))
                {
                    if (meta.Outputs.TryGetValue(port, out sett))
                        return sett.Address;
                }
            }

            throw new NotRegisteredException("A DMX Interface with the ID " + interfaceId + " doesn't exist.");
        }

        /// <summary>
        /// Same lookup order and exception as GetDMXOutAddress, using the input settings.
        /// </summary>
        public virtual DMXAddress? GetDMXInAddress(string interfaceId, int port)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
                return interf.GetDMXInAddress(port);
            lock (offlineInterfaces)
            {
                OfflineDMXInterfaceMetadata meta;
                OfflineDMXInterfacePortSettings sett;
                if (offlineInterfaces.TryGetValue(interfaceId, out meta))
                {
                    if (meta.Inputs.TryGetValue(port, out sett))
                        return sett.Address;
                }
            }

            throw new NotRegisteredException("A DMX Interface with the ID " + interfaceId + " doesn't exist.");
        }

        /// <summary>
        /// Accepts only a single address, or null to clear. A live interface that is sending
        /// resends the whole current frame to this port at its new address right away. Offline
        /// entries just store the address, and unknown IDs or ports return false.
        /// </summary>
        public virtual bool SetDMXOutAddress(string interfaceId, int port, DMXAddress? address)
        {
            if (address != null && address.Value.Adresses.MoreThen(1))
                throw new ArgumentException(nameof(address));

            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
            {
                interf.SetDMXOutAddress(port, address);
                if (interf.SendValues) SendAllDMXValues(interfaceId, port);
                return true;
            }

            lock (offlineInterfaces)
            {
                OfflineDMXInterfaceMetadata meta;
                OfflineDMXInterfacePortSettings sett;

                if (offlineInterfaces.TryGetValue(interfaceId, out meta))
                {
                    if (meta.Outputs.TryGetValue(port, out sett))
                    {
                        sett.Address = address;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike SetDMXOutAddress, nothing is resent; received values use the new address from the
        /// next DMX-in event.
        /// </summary>
        public virtual bool SetDMXInAddress(string interfaceId, int port, DMXAddress? address)
        {
            if (address != null && address.Value.Adresses.MoreThen(1))
                throw new ArgumentException(nameof(address));

            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
            {
                interf.SetDMXInAddress(port, address);
                return true;
            }

            lock (offlineInterfaces)
            {
                OfflineDMXInterfaceMetadata meta;
                OfflineDMXInterfacePortSettings sett;

                if (offlineInterfaces.TryGetValue(interfaceId, out meta))
                {
                    if (meta.Inputs.TryGetValue(port, out sett))
                    {
                        sett.Address = address;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Offline interfaces report their saved enable flag; unknown IDs throw
        /// NotRegisteredException.
        /// </summary>
        public virtual bool GetEnabled(string interfaceId)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
                return interf.GetEnabled();

            lock (offlineInterfaces)
            {
                OfflineDMXInterfaceMetadata meta;

                if (offlineInterfaces.TryGetValue(interfaceId, out meta))
                    return meta.Enabled;
            }

            throw new NotRegisteredException("A DMX Interface with the ID " + interfaceId + " doesn't exist.");
        }

        /// <summary>
        /// Enabling pushes the current frame when the result is OK or TIMEOUT, since a timed-out
        /// enable may still complete on its task. Offline interfaces just store the flag, and
        /// unknown IDs give UNKNOWN.
        /// </summary>
        public virtual EEnableResult SetEnabled(string interfaceId, bool value)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
            {
                EEnableResult s = interf.SetEnabled(value);
                if (value && (s == EEnableResult.OK || s == EEnableResult.TIMEOUT))
                    SendAllDMXValues(interfaceId);
                return s;
            }

            lock (offlineInterfaces)
            {
                OfflineDMXInterfaceMetadata meta;

                if (offlineInterfaces.TryGetValue(interfaceId, out meta))
                {
                    meta.Enabled = value;
                    return EEnableResult.OK;
                }
            }

            return EEnableResult.UNKNOWN;
        }

        /// <summary>
        /// False when the state array is empty; otherwise the flag of the single requested port.
        /// </summary>
        public bool GetOutputState(string interfaceId, int port)
        {
            var st = GetOutputStates(interfaceId, port);
            return st.NotEmpty() && st[0];
        }

        /// <summary>
        /// Returns one flag per requested port, in the same order. With no ports it returns an
        /// empty array, even for an unknown ID; otherwise an unknown ID throws
        /// NotRegisteredException. Offline ports without saved settings read as false.
        /// </summary>
        public virtual bool[] GetOutputStates(string interfaceId, params int[] ports)
        {
            DMXInterfaceBag interf;
            bool[] ret;
            if (ports.Empty())
                ret = new bool[0];
            else if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
                ret = ports.Select(p => interf.GetOutputState(p)).ToArray();
            else
            {
                lock (offlineInterfaces)
                {
                    OfflineDMXInterfaceMetadata meta;

                    if (offlineInterfaces.TryGetValue(interfaceId, out meta))
                    {
                        OfflineDMXInterfacePortSettings sett;
                        List<bool> list = new List<bool>(ports.Length);
                        foreach (int port in ports)
                        {
                            if (meta.Outputs.TryGetValue(port, out sett)) list.Add(sett.Enabled);
                            else list.Add(false);
                        }
                        ret = list.ToArray();
                    }
                    else
                        throw new NotRegisteredException("A DMX Interface with the ID " + interfaceId +
                                                         " doesn't exist.");
                }
            }

            return ret;
        }

        /// <summary>
        /// Switching a port on pushes the current frame to just that port on OK or TIMEOUT. Offline
        /// entries store the flag only when the port has saved output settings.
        /// </summary>
        public virtual EEnableResult SetOutputState(string interfaceId, int port, bool state)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
            {
                var r = interf.SetOutputState(port, state);
                if (state && (r == EEnableResult.OK || r == EEnableResult.TIMEOUT))
                    SendAllDMXValues(interfaceId, port);
                return r;
            }

            lock (offlineInterfaces)
            {
                OfflineDMXInterfaceMetadata meta;
                OfflineDMXInterfacePortSettings sett;

                if (offlineInterfaces.TryGetValue(interfaceId, out meta))
                {
                    if (meta.Outputs.TryGetValue(port, out sett))
                    {
                        sett.Enabled = state;
                        return EEnableResult.OK;
                    }
                }
            }

            return EEnableResult.UNKNOWN;
        }

        public bool GetInputState(string interfaceId, int port)
        {
            var st = GetInputStates(interfaceId, port);
            return st.NotEmpty() && st[0];
        }

        /// <summary>
        /// Input counterpart of GetOutputStates, with the same handling of empty, offline and
        /// unknown cases.
        /// </summary>
        public virtual bool[] GetInputStates(string interfaceId, params int[] ports)
        {
            DMXInterfaceBag interf;
            bool[] ret;
            if (ports.Empty())
                ret = new bool[0];
            else if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
                ret = ports.Select(p => interf.GetInputState(p)).ToArray();
            else
            {
                lock (offlineInterfaces)
                {
                    OfflineDMXInterfaceMetadata meta;

                    if (offlineInterfaces.TryGetValue(interfaceId, out meta))
                    {
                        OfflineDMXInterfacePortSettings sett;
                        List<bool> list = new List<bool>(ports.Length);
                        foreach (int port in ports)
                        {
                            if (meta.Inputs.TryGetValue(port, out sett)) list.Add(sett.Enabled);
                            else list.Add(false);
                        }
                        ret = list.ToArray();
                    }
                    else
                        throw new NotRegisteredException("A DMX Interface with the ID " + interfaceId +
                                                         " doesn't exist.");
                }
            }

            return ret;
        }

        /// <summary>
        /// Offline entries store the flag only for ports with saved input settings; unknown IDs
        /// give UNKNOWN.
        /// </summary>
        public virtual EEnableResult SetInputState(string interfaceId, int port, bool state)
        {
            DMXInterfaceBag interf;
            if (_dmxInterfaces.TryGetValue(interfaceId, out interf))
            {
                var r = interf.SetInputState(port, state);
                return r;
            }

            lock (offlineInterfaces)
            {
                OfflineDMXInterfaceMetadata meta;
                OfflineDMXInterfacePortSettings sett;

                if (offlineInterfaces.TryGetValue(interfaceId, out meta))
                {
                    if (meta.Inputs.TryGetValue(port, out sett))
                    {
                        sett.Enabled = state;
                        return EEnableResult.OK;
                    }
                }
            }

            return EEnableResult.UNKNOWN;
        }

        /// <summary>
        /// Returns null when no comment is stored for that port.
        /// </summary>
        public virtual string GetComment(string interfaceId, int port)
        {
            string key = interfaceId + "#" + port;
            return _comments.TryGetWithDefault(key, null);
        }

        /// <summary>
        /// Stores a comment only for a live or offline interface, and null or whitespace removes
        /// it. The port number itself is not checked, so any value becomes part of the key.
        /// </summary>
        public virtual bool SetComment(string interfaceId, int port, string comment)
        {
            string key = interfaceId + "#" + port;

            bool interfaceExists = _dmxInterfaces.ContainsKey(interfaceId);

            if (!interfaceExists)
            {
                lock (offlineInterfaces)
                {
                    interfaceExists = offlineInterfaces.ContainsKey(interfaceId);
                }
            }

            if (interfaceExists)
            {
                if (string.IsNullOrWhiteSpace(comment)) _comments.Remove(key);
                else _comments[key] = comment;
            }

            return interfaceExists;
        }

        #endregion

        #region Eventhandlers / Hooks

        /// <summary>
        /// Raised for interface-level and port-level enable changes of live interfaces, with the
        /// interface metadata as sender.
        /// </summary>
        public event EventHandler<DMXInterfaceEnabledChangedEventArgs> DMXInterfaceEnabledChanged;

        #endregion

        #region DMX-Out various methods

        /// <summary>
        /// Master switch checked by every send path; returning false stops all output.
        /// </summary>
        protected virtual bool SendDMXValuesEnabled => true;

        /// <summary>
        /// Sends all available DMX Values to Interfaces in native formatting
        /// </summary>
        public void SendAllDMXValues()
        {
            // Pushes the whole current frame to every output port of every live interface.
            // FullOutUniverse is read once so all ports see the same frame, and ToList takes a
            // snapshot of the live interfaces first.
            if (_dmxInterfaces.Count == 0)
                return;

            var interf = _dmxInterfaces.Values.ToList();
            var full = FullOutUniverse;

            foreach (var bag in interf)
            {
                foreach (int port in bag.Metadata.OutputPorts)
                {
                    SendAllDMXValues(bag, port, full);
                }
            }
        }

        protected void SendAllDMXValues(string interfaceId)
        {
            DMXInterfaceBag bag;
            if (!_dmxInterfaces.TryGetValue(interfaceId, out bag))
                return;

            var full = FullOutUniverse;
            foreach (int port in bag.Metadata.OutputPorts)
                SendAllDMXValues(bag, port, full);
        }

        protected void SendAllDMXValues(string interfaceId, int port)
        {
            DMXInterfaceBag bag;
            if (!_dmxInterfaces.TryGetValue(interfaceId, out bag))
                return;

            var full = FullOutUniverse;
            SendAllDMXValues(bag, port, full);
        }

        /// <summary>
        /// Sends the frame slice that starts at the port's out address, universe[add + i] for i
        /// from 0 to UNIVERSE_SIZE - 1; ports that are not sending are skipped. Single-value
        /// interfaces get one call per channel, padded with 0 past the array end. They stop at the
        /// first refused send, which means the port was just disabled after five errors. Other
        /// modes get one zero-filled block.
        /// </summary>
        private void SendAllDMXValues(DMXInterfaceBag b, int port, byte[] universe)
        {
            if (!SendDMXValuesEnabled) return;
            if (!b.DoSendValues(port)) return;
            int add = b.GetDMXOutAddressInt(port);
            if (b.SendMode == ESendMode.SINGLE_PAKKAGE)
            {
                for (int i = 0; i < LumosDMXConstants.UNIVERSE_SIZE; i++)
                {
                    byte val = i + add < universe.Length ? universe[i + add] : (byte) 0x00;
                    if (b.SendDMXValueToInterface(port, i, val))
                        AfterSendDMXValueToInterfaceHook(b.Interface, port, i, val);
                    else
                    {
                        break;
                    }
                }
            }
            else
            {
                byte[] values = new byte[LumosDMXConstants.UNIVERSE_SIZE];
                // When add is at or past the end, nothing is copied and the block stays all zeros.
                // With only 100 values left after add, just those 100 are copied.
                if (add < universe.Length)
                    Array.Copy(universe, add, values, 0, Math.Min(values.Length, universe.Length - add));
                if (b.SendDMXValuesToInterface(port, 0, values))
                    AfterSendDMXValuesToInterfaceHook(b.Interface, port, 0, values);
            }
        }

        /// <summary>
        /// Per-frame send. Sending interfaces are split by mode: delta and single-value interfaces
        /// get only the changes enumFac yields, and full-frame interfaces get a whole block per
        /// port. Each full-frame interface ends with InterfaceComplete while it is still sending.
        /// </summary>
        public void SendDMXValues(UniverseEnumeratorFactory enumFac)
        {
            if (!SendDMXValuesEnabled) return;

            var devIfManual = new List<DMXInterfaceBag>();
            var devIfAuto = new List<DMXInterfaceBag>();

            foreach (var bag in _dmxInterfaces.Values.Where(c => c.SendValues))
            {
                if (bag.SendMode == ESendMode.FULL_PAKKAGE) 
                    devIfManual.Add(bag);
                else
                    devIfAuto.Add(bag);
            }

            if (devIfAuto.Count > 0) 
                SendDMXValuesToDeltaAndSingleInterfaces(enumFac, devIfAuto);

            if (devIfManual.Count > 0)
            {
                var full = FullOutUniverse;
                // Caches one block per start address, so ports of several interfaces patched to
                // the same address share one copied array for this frame.
                var universeList = new ConcurrentDictionary<int, byte[]>();

                devIfManual.ForEach(b =>
                {
                    foreach (int port in b.Metadata.OutputPorts)
                    {
                        if (!b.DoSendValues(port)) continue;
                        int add = b.GetDMXOutAddressInt(port);
                        // Ports whose address lies at or past the end of the frame send nothing.
                        if (add < full.Length)
                        {
                            byte[] values;
                            if (!universeList.TryGetValue(add, out values))
                            {
                                values = new byte[LumosDMXConstants.UNIVERSE_SIZE];
                                Array.Copy(full, add, values, 0, Math.Min(values.Length, full.Length - add));
                                universeList[add] = values;
                            }
                            // A failed send is only counted inside the bag; other ports of the
                            // same interface still send.
                            if (b.SendDMXValuesToInterface(port, 0, values))
                                AfterSendDMXValuesToInterfaceHook(b.Interface, port, 0, values);
                        }
                    }
                    if (b.SendValues) CallDMXInterfaceComplete(b.Interface);
                }, true);
            }
        }

        /// <summary>
        /// Sends changed values to delta and single-value interfaces. Each output port covers the
        /// absolute window first..first + UNIVERSE_SIZE - 1, and the driver gets offsets relative
        /// to first. A null list falls back to every sending interface not in full-frame mode.
        /// PortComplete follows each port that still sends, and InterfaceComplete ends each
        /// interface.
        /// </summary>
        private void SendDMXValuesToDeltaAndSingleInterfaces(UniverseEnumeratorFactory enumFac, IEnumerable<DMXInterfaceBag> interfaces = null)
        {
            //Fallback to send to all
            if (interfaces == null)
            {
                interfaces = _dmxInterfaces.Values.Where(c => c.SendValues && c.SendMode != ESendMode.FULL_PAKKAGE).ToList();
            }

            interfaces.ForEach(b =>
            {
                foreach (int port in b.Metadata.OutputPorts)
                {
                    if (!b.DoSendValues(port)) continue;
                    int first = b.GetDMXOutAddressInt(port);
                    int last = first + LumosDMXConstants.UNIVERSE_SIZE - 1;

                    if (b.SendMode == ESendMode.DELTA_PAKKAGE)
                    {

                        // The pack enumerator starts at the port's first address and yields runs
                        // of values with their start address; the loop ends once a run starts past
                        // the window.
                        var enumer = enumFac.GetPackEnumerator(first);
                        while (enumer.MoveNext())
                        {
                            if (enumer.Address > last)
                            {
                                //End over.
                                break;
                            }

                            int offsetToAddress = enumer.Address - first;
                            byte[] values = enumer.Values;
                            // Trims runs that would cross the window end. With a universe size of
                            // 512, first 513 and a 10-value run at 1020, the offset is 507 and
                            // maxLength is 5, so only 1020..1024 are sent.
                            int maxLength = LumosDMXConstants.UNIVERSE_SIZE - offsetToAddress;

                            if (values.Length > maxLength)
                            {
                                Array.Resize(ref values, maxLength);
                            }

                            bool ok = b.SendDMXValuesToInterface(port, offsetToAddress, values);

                            // A refused send means the bag has just disabled this port after five
                            // errors, so the rest of its changes are dropped.
                            if (!ok)
                            {
                                break;
                            }

                            AfterSendDMXValuesToInterfaceHook(b.Interface, port, offsetToAddress, values);
                        }
                    }
                    else if (b.SendMode == ESendMode.SINGLE_PAKKAGE)
                    {
                        var enumer = enumFac.GetEnumerator();
                        // The value enumerator is placed just before the port's first address.
                        // Each channel is sent at its address minus first.
                        enumer.Address = first - 1;
                        while (enumer.MoveNext())
                        {
                            if (enumer.Address > last)
                            {
                                //End over.
                                break;
                            }

                            bool ok = b.SendDMXValueToInterface(port, enumer.Address - first, enumer.Value);

                            if (!ok)
                            {
                                break;
                            }
                            AfterSendDMXValueToInterfaceHook(b.Interface, port, enumer.Address - first, enumer.Value);
                        }
                    }
                    try
                    {
                        // Checked again because a failed send may have disabled the port inside
                        // this loop. Driver exceptions are logged so other ports and interfaces
                        // still run.
                        if (b.DoSendValues(port)) b.Interface.PortComplete(port);
                    }
                    catch (Exception e)
                    {
                        log.Error("Interface.PortComplete({0}) of {1} threw an exception: {2}", e, port,
                            b.Metadata.InterfaceID, e.Message);
                    }
                }
                if (b.SendValues) CallDMXInterfaceComplete(b.Interface);
            }, true);
        }

        protected virtual void AfterSendDMXValuesToInterfaceHook(IDMXInterface i, int port, int address, byte[] values)
        {
        }

        /// <summary>
        /// Driver exceptions are logged and swallowed, so one failing interface does not stop the
        /// send loops.
        /// </summary>
        private void CallDMXInterfaceComplete(IDMXInterface i)
        {
            try
            {
                i.InterfaceComplete();
            }
            catch (Exception e)
            {
                log.Error("Interface.InterfaceComplete() of {0} threw an exception: {1}",
                    e, i.Metadata.InterfaceID, e.Message);
            }
        }

        protected virtual void AfterSendDMXValueToInterfaceHook(IDMXInterface i, int port, int address, byte value)
        {
        }

        #endregion

        #region Heartbeat

        private void HeartbeatTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ProcessHeartbeat();
        }

        /// <summary>
        /// Runs on each 50 ms tick. Every enabled interface with a heartbeat loses one count per
        /// tick, and each driver heartbeat tops the counter up again. With restarts enabled, an
        /// interface whose counter reaches -20, one second after it hit zero, is restarted while
        /// fewer than three restarts are recorded. After that, an error is logged every five
        /// seconds of silence.
        /// </summary>
        private void ProcessHeartbeat()
        {
            // Ticks per second: 1000 / 50 = 20.
            int tps = 1000 / HEARTBEAT_INTERVAL_MS;
            // Interfaces which haven't been heartbeated in the last span.
            List<DMXInterfaceBag> pleaseRestart = new List<DMXInterfaceBag>();

            // At least one interface has a Heartbeat...
            bool keepOn = false;
            foreach (var bag in _dmxInterfaces.Values.Where(c => c.HasHeartbeat))
            {
                keepOn = true;
                //Interface has a Heartbeat...
                if (bag.GetEnabled())
                {
                    // Interface is Enabled...
                    bag.HeartbeatCounter--; // Tick
                    pleaseRestart.Add(bag);
                }
            }
            // Returning without re-arming stops the one-shot timer; CreateNewInterfaceInstance
            // starts it again for the next interface with a heartbeat.
            if (!keepOn) // no interface has a heartbeat. Don't start Timer next time.
                return;

            if (GlobalHeartbeatEnable)
            {
                // Heartbeat Restart is activated
                foreach (var bag in pleaseRestart.Where(c => c.HeartbeatCounter <= -tps))
                {
                    // Interface has a Heartbeat Counter of >= 1 Second
                    if (bag.HeartbeatRestarts < 3)
                    {
                        // No more than 3 Restarts for this Interface
                        RestartInterfaceDueToHeartbeat(bag);

                        // Interface_Heartbeat removes one recorded restart per 100 heartbeats, so
                        // a recovered interface can be restarted again later. The counter is then
                        // lifted back to 0, giving another full second before the next restart.
                        bag.HeartbeatRestarts++;

                        // Reset Counter
                        bag.HeartbeatCounter = Math.Max(bag.HeartbeatCounter, 0);
                    }
                    else
                    {
                        // n counts ticks past zero, so n % 100 == 0 logs at 100, 200 and so on,
                        // every five seconds, and n / 20 is the number of silent seconds.
                        int n = Math.Abs(bag.HeartbeatCounter);
                        if (n % (tps * 5) == 0)
                        {
                            log.Error(
                                "Unfortunately Interface {0}/{1} seams to have stopped working. Heartbeat since {2} seconds missing.",
                                bag.Metadata.Model, bag.Metadata.InterfaceID, n / tps);
                        }
                    }
                }
            }

            // AutoReset is false, so each tick schedules the next one here.
            _heartbeatTimer.Enabled = true;
        }

        #endregion

        #region Eventhandlers / Hooks

        /// <summary>
        /// Called after values are stored in dmxInArray and before input sources are updated;
        /// inaddress is the absolute input address of values[0].
        /// </summary>
        protected virtual void OnDMXInChanged(int inaddress, byte[] values)
        {
        }

        #endregion

        /// <summary>
        /// Startup order matters. The power handler is attached on Windows, then the configuration
        /// resource is loaded with its comments and static parameters. The RDM UID is loaded next,
        /// since it reads that resource, then the input sources are created, and the base
        /// initialization runs last. Saved interfaces are restored per vendor when
        /// initializeInterfaceFactory calls loadInterfaces.
        /// </summary>
        protected override void initializeManager()
        {
            // SystemEvents power notifications are used only when running neither on Unix nor on
            // Mono.
            if (OSTools.IsRunningOnUnix || OSTools.IsRunningOnMono)
                log.Info("PowerModeChanged not yet implemented on Unix / Mono");
            else
            {
                SystemEvents.PowerModeChanged += Win32_PowerModeChanged;
                _powerModeEventHandlerRegistered = true;
            }

            if (ResourceManager != null)
            {
                if (ResourceManager.existsResource(EResourceType.APPLICATION, interfaceSettingsFile))
                {
                    loadedResource = ResourceManager.loadResource(EResourceAccess.READ,
                        EResourceType.APPLICATION,
                        interfaceSettingsFile);

                    loadComments();
                    loadStaticParameters();
                }
                else
                    loadedResource = null;
            }
            else
                log.Fatal("Unable to load Resources because ResourceManager is null!");

            loadRDMUID();

            if (SettingsManager != null)
            {
            }
            else
                log.Fatal("Unable to load Settings because SettingsManager is null!");

            //Setup Input Sources
            if (InputManager != null)
            {
                syncronizeInputStuff();
            }
            else
                log.Fatal("Unable to register Input Sources because InputManager is null!");

            base.initializeManager();
        }

        /// <summary>
        /// Shutdown order matters. The base shuts down first, then everything is saved while the
        /// interfaces are still live, since saveInterface reads states, addresses and parameters
        /// from the drivers. Every interface and factory is disposed after that, and the power
        /// handler is detached last.
        /// </summary>
        protected override void shutdownManager()
        {
            base.shutdownManager();

            //Save Interfaces
            saveEverythingIntoApplicationStore();

            // Repeats until the dictionary is empty; TryRemove ensures each bag is disposed by
            // only one remover.
            while (_dmxInterfaces.Count > 0)
            {
                // Dispose all Interfaces
                var toDispose = _dmxInterfaces.Keys.ToList();
                foreach (string s in toDispose)
                {
                    DMXInterfaceBag b;
                    if (!_dmxInterfaces.TryRemove(s, out b))
                        continue;
                    // Try to dispose interface
                    try
                    {
                        b.Interface.DMXInChanged -= Interface_DMXInChanged;
                        b.Interface.DMXInSingleChanged -= Interface_DMXInSingleChanged;
                        b.Interface.Dispose();
                    }
                    catch (Exception e)
                    {
                        log.Error("Error when disposing Interface {0}: {1}", e, b.Metadata.InterfaceID, e.Message);
                    }
                }
            }

            lock (interfaceFactorys)
            {
                foreach (IDMXInterfaceFactory factory in interfaceFactorys.Values)
                {
                    try
                    {
                        factory.Dispose();
                    }
                    catch (Exception e)
                    {
                        log.Error("Error when disposing InterfaceFactory {0}: {1}", e, factory.VendorID,
                            e.Message);
                    }
                }
                // With the registry empty, CreateNewInterfaceInstance finds no factory and returns
                // null.
                interfaceFactorys.Clear();
            }

            if (_powerModeEventHandlerRegistered)
            {
                SystemEvents.PowerModeChanged -= Win32_PowerModeChanged;
                _powerModeEventHandlerRegistered = false;
            }
        }

        #region Application Store

        /// <summary>
        /// Rebuilds the whole configuration tree from current state instead of editing the loaded
        /// one. The tree holds live interfaces (one that fails to save is left out), offline ones,
        /// comments, static parameters and the RDM UID. extractStaticParameters runs first so live
        /// values are included in the StaticParameters node.
        /// </summary>
        private void saveEverythingIntoApplicationStore()
        {
            if (ResourceManager != null)
            {
                var res =
                    new LumosResource(interfaceSettingsFile.Name, new ManagedTreeItem("DMXInterfaceConfig"));
                res.ManagedData.AddChildren(
                    _dmxInterfaces.Values.Select(c => saveInterface(c)).NotNull());

                extractStaticParameters();

                saveOfflineInterfaces(res.ManagedData);

                res.ManagedData.AddChild(saveComments());
                res.ManagedData.AddChild(saveStaticParameters());
                res.ManagedData.AddChild(saveRDMUID());

                ResourceManager.saveResource(EResourceType.APPLICATION, res);
            }
            else
                log.Fatal("Unable to save Resources because ResourceManager is null!");
        }

        private ManagedTreeItem saveComments()
        {
            var ret = new ManagedTreeItem("Comments");
            foreach (var v in _comments)
                ret.setValue(v.Key, v.Value);

            return ret;
        }

        /// <summary>
        /// Groups live interfaces by "VendorID#ModelID" and takes the static persistent parameters
        /// of the first interface in each group, matching the per-model keys. Null values are
        /// skipped, which leaves any previously loaded value in place.
        /// </summary>
        private void extractStaticParameters()
        {
            foreach (var grp in _dmxInterfaces.Values.GroupBy(c => c.Metadata.VendorID + "#" + c.Metadata.ModelID))
            {
                DMXInterfaceBag extractFrom = grp.First();
                foreach (var paraDefinition in extractFrom.Parameters.Where(c => c.IsStatic && c.IsPersistent))
                {
                    string key = grp.Key + "#" + paraDefinition.Name;
                    object val = extractFrom.GetParameter(paraDefinition.Name);
                    if (val != null) _staticParameters[key] = val;
                }
            }
        }

        private ManagedTreeItem saveStaticParameters()
        {
            var ret = new ManagedTreeItem("StaticParameters");
            foreach (var v in _staticParameters)
                ret.setValue(v.Key, v.Value);

            return ret;
        }

        /// <summary>
        /// Replaces _comments with the Comments child of the loaded tree; attribute names are the
        /// "InterfaceID#port" keys, and values are stored as strings.
        /// </summary>
        private void loadComments()
        {
            _comments.Clear();
            if (loadedResource != null && loadedResource.ManagedData != null)
            {
                ManagedTreeItem data = loadedResource.ManagedData.GetChild("Comments");
                if (data != null)
                {
                    foreach (var att in data.Attributes)
                    {
                        _comments[att.Left] = att.Right.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Works like loadComments but keeps each value's original type.
        /// </summary>
        private void loadStaticParameters()
        {
            _staticParameters.Clear();
            if (loadedResource != null && loadedResource.ManagedData != null)
            {
                ManagedTreeItem data = loadedResource.ManagedData.GetChild("StaticParameters");
                if (data != null)
                {
                    foreach (var att in data.Attributes)
                    {
                        _staticParameters[att.Left] = att.Right;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one DMXInterface node: identity, enable state, the generic flag with its instance
        /// number, and a Port child per port with its state and address. It also adds a Parameter
        /// child per persistent non-static parameter whose value is not null. Any exception drops
        /// the whole node after logging, and the caller filters the null out.
        /// </summary>
        private ManagedTreeItem saveInterface(DMXInterfaceBag interf)
        {
            DMXInterfaceMetadata meta = interf.Metadata;
            try
            {
                // Save the interface value.
                ManagedTreeItem item = new ManagedTreeItem("DMXInterface");
                item.setValue("InterfaceID", meta.InterfaceID);
                item.setValue("VendorID", meta.VendorID);
                item.setValue("ModelID", meta.ModelID);

                item.setValue("Vendor", meta.Vendor);
                item.setValue("Model", meta.Model);

                item.setValue("SerialNr", meta.SerialNr);

                item.setValue("Enabled", interf.GetEnabled());

                item.setValue("IsGeneric", meta.GenericInterface);

                if (meta.GenericInterface && meta.GenericInstanceNumber != null)
                    item.setValue("Instance", meta.GenericInstanceNumber);

                foreach (var p in meta.PortMetadata)
                {
                    ManagedTreeItem portTree = DMXPortMetadataToManagedTree(p);

                    if (p.IsInput)
                    {
                        portTree.setValue("InputEnabled", interf.GetInputState(p.Port));
                        var portAddress = interf.GetDMXInAddress(p.Port);
                        if (portAddress != null)
                            portTree.setValue("InputAddress", portAddress.Value);
                    }

                    if (p.IsOutput)
                    {
                        portTree.setValue("OutputEnabled", interf.GetOutputState(p.Port));
                        var portAddress = interf.GetDMXOutAddress(p.Port);
                        if (portAddress != null)
                            portTree.setValue("OutputAddress", portAddress.Value);
                    }
                    item.AddChild(portTree);
                }

                foreach (var param in interf.Parameters.Where(c => c.IsPersistent && !c.IsStatic))
                {
                    var val = interf.GetParameter(param.Name);
                    if (val != null)
                    {
                        var paraTree = new ManagedTreeItem("Parameter");
                        paraTree.setValue("Name", param.Name);
                        paraTree.setValue("Value", val);
                        item.AddChild(paraTree);
                    }
                }

                return item;
            }
            catch (Exception e)
            {
                log.Error("Unable to Store Parameters of Interface {0}.", e, meta.InterfaceID);
            }

            return null;
        }

        /// <summary>
        /// Creates the saved interfaces of one vendor that its factory currently lists. Only saved
        /// nodes with VendorID, ModelID, SerialNr and InterfaceID are considered. Generic entries
        /// match by the base ID built from VendorID and SerialNr and are cloned; others match by
        /// exact InterfaceID. Returns false with no loaded resource, on a list timeout, or when any
        /// saved interface is unknown to the factory; unmatched ones are only logged.
        /// </summary>
        private bool loadInterfaces(IDMXInterfaceFactory factory)
        {
            if (loadedResource == null)
                return false;

            var ints =
                loadedResource.ManagedData.GetChildren("DMXInterface")
                    .Where(c => c.hasValue<string>("VendorID") && Equals(c.getValue<string>("VendorID"), factory.VendorID))
                    .Where(c => c.hasValue<string>("ModelID"))
                    .Where(c => c.hasValue<string>("SerialNr"))
                    .Where(c => c.hasValue<string>("InterfaceID"))
                    .ToList();

            IEnumerable<DMXInterfaceMetadata> facInts;

            try
            {
                facInts = factory.Interfaces;
            }
            catch (TimeoutException e)
            {
                log.Warn("Timeout when fetching Interface List from DMX Interface Factory {0}", e,
                    factory.VendorID);
                return false;
            }

            Dictionary<string, DMXInterfaceMetadata> facIntsMapping =
                facInts.NullToEmpty().ToDictionary(c => c.InterfaceID, c => c);

            bool ok = true;
            foreach (ManagedTreeItem item in ints)
            {
                DMXInterfaceMetadata metaData;
                int? instance = null;
                //GENERIC
                if (item.hasValue<bool>("IsGeneric") && item.getValue<bool>("IsGeneric"))
                {
                    if (item.hasValue<int>("Instance"))
                    {
                        instance = item.getValue<int>("Instance");
                    }
                    else
                    {
                        log.Warn(
                            "Error loading interface {0}: Interface is Generic but no instance number given",
                            item.getValue<string>("InterfaceID"));
                        // Instance 0 as fallback makes CreateNewInterfaceInstance take the lowest
                        // free number counting from 0.
                        instance = 0;
                    }

                    string id = DMXInterfaceMetadata.CreateID(item.getValue<string>("VendorID"),
                        item.getValue<string>("SerialNr"));
                    facIntsMapping.TryGetValue(id, out metaData);
                    metaData = metaData?.Clone(false);
                }
                else
                {
                    string s = item.getValue<string>("InterfaceID");
                    facIntsMapping.TryGetValue(s, out metaData);
                }
                if (metaData != null)
                {
                    // Interface available
                    CreateNewInterfaceInstance(metaData, instance);
                }
                else
                {
                    log.Error(
                        "Error loading interface {0}: Factory does not know this interface. Please check it is connected and working properly.",
                        item.getValue<string>("InterfaceID"));
                    ok = false;
                }
            }

            return ok;
        }

        /// <summary>
        /// Applies saved settings to a freshly created interface and reports whether any were
        /// found; false makes the caller assign default addresses. A generic interface with no old
        /// instance number never matches. Saved parameters are applied first. An existing offline
        /// entry then supplies addresses, port states and enable state and ends the method.
        /// Otherwise static per-model parameters follow, then the saved Port children.
        /// </summary>
        private bool loadConfigForInterface(DMXInterfaceBag interf, int? oldInstance)
        {
            DMXInterfaceMetadata meta = interf.Metadata;

            if (meta.GenericInterface && oldInstance == null)
                return false;

            ManagedTreeItem item = null;
            if (loadedResource != null)
            {
                // For generic interfaces the lookup ID is rebuilt with the old instance number,
                // which can differ from the number the new instance received.
                string id = meta.GenericInterface
                    ? DMXInterfaceMetadata.CreateID(meta.VendorID,
                        meta.SerialNr, oldInstance.Value)
                    : meta.InterfaceID;

                item =
                    loadedResource.ManagedData.GetChildren("DMXInterface")
                        .FirstOrDefault(c => c.hasValue<string>("InterfaceID") && Equals(c.getValue<string>("InterfaceID"), id));

                if (item != null)
                {
                    foreach (var paraTree in item.GetChildren("Parameter"))
                    {
                        if (paraTree.hasValue<string>("Name") && paraTree.hasValue<object>("Value"))
                        {
                            interf.SetParameter(paraTree.getValue<string>("Name"), paraTree.getValue<object>("Value"));
                        }
                    }
                }
            }

            lock (offlineInterfaces)
            {
                // The offline entry holds settings that the setters above may have changed while
                // the interface was not live, so it wins over the saved Port children, which are
                // skipped.
                if (offlineInterfaces.ContainsKey(meta.InterfaceID))
                {
                    var off = offlineInterfaces[meta.InterfaceID];
                    foreach (var kv in off.Outputs)
                    {
                        interf.SetDMXOutAddress(kv.Key, kv.Value.Address);
                        interf.SetOutputState(kv.Key, kv.Value.Enabled);
                    }
                    foreach (var kv in off.Inputs)
                    {
                        interf.SetDMXInAddress(kv.Key, kv.Value.Address);
                        interf.SetInputState(kv.Key, kv.Value.Enabled);
                    }
                    interf.SetEnabled(off.Enabled);
                    return true;
                }
            }

            foreach (var paraDefinition in interf.Parameters.Where(c => c.IsStatic))
            {
                string key = interf.Metadata.VendorID + "#" + interf.Metadata.ModelID + "#" + paraDefinition.Name;
                object val;
                if (_staticParameters.TryGetValue(key, out val))
                    interf.SetParameter(paraDefinition.Name, val);
            }

            if (item != null)
            {
                foreach (var sub in item.GetChildren("Port"))
                {
                    if (!sub.hasValue<int>("Port"))
                        continue;

                    int port = sub.getValue<int>("Port");
                    var portMeta = interf.Metadata.PortMetadata.FirstOrDefault(c => c.Port == port);
                    if (portMeta == null) continue;

                    if (portMeta.IsInput)
                    {
                        if (sub.hasValue<DMXAddress>("InputAddress"))
                        {
                            interf.SetDMXInAddress(port, sub.getValue<DMXAddress>("InputAddress"));
                        }
                        // Saved states can only switch a port on here; a port saved as off keeps
                        // whatever state the driver started with. The same holds for the interface
                        // enable below.
                        if (sub.getValueOrDefault("InputEnabled", false))
                            interf.SetInputState(port, true);
                    }

                    if (portMeta.IsOutput)
                    {
                        if (sub.hasValue<DMXAddress>("OutputAddress"))
                        {
                            interf.SetDMXOutAddress(port, sub.getValue<DMXAddress>("OutputAddress"));
                        }
                        if (sub.getValueOrDefault("OutputEnabled", false))
                            interf.SetOutputState(port, true);
                    }
                }

                if (item.getValueOrDefault("Enabled", false))
                    interf.SetEnabled(true);

                // True whenever a saved node was found, even if none of its Port children matched.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops all offline entries; since saving rebuilds the tree, their settings are gone after
        /// the next save.
        /// </summary>
        protected void clearOfflineInterfaces()
        {
            lock (offlineInterfaces)
            {
                offlineInterfaces.Clear();
            }
        }

        /// <summary>
        /// Rebuilds offlineInterfaces from saved DMXInterface nodes that are not live. Nodes
        /// missing any identity string are skipped. Port children that fail to deserialize are left
        /// out of both the metadata and the settings. An existing entry with the same ID is
        /// replaced.
        /// </summary>
        protected virtual void loadOfflineInterfaces()
        {
            if (loadedResource == null)
                return;

            lock (offlineInterfaces)
            {
                foreach (var node in
                        loadedResource.ManagedData.GetChildren("DMXInterface").Where(c => c.hasValue<string>("InterfaceID")))
                {
                    string id = node.getValue<string>("InterfaceID");
                    if (_dmxInterfaces.ContainsKey(id))
                    {
                        continue;
                    }

                    if (!(node.hasValue<string>("VendorID") && node.hasValue<string>("Vendor") && node.hasValue<string>("ModelID") &&
                          node.hasValue<string>("Model")
                          && node.hasValue<string>("SerialNr")))
                    {
                        continue;
                    }

                    //Get Port Metadata
                    List<DMXPortMetadata> portMetadata = new List<DMXPortMetadata>();
                    Dictionary<int, OfflineDMXInterfacePortSettings> outp =
                        new Dictionary<int, OfflineDMXInterfacePortSettings>();
                    Dictionary<int, OfflineDMXInterfacePortSettings> inp =
                        new Dictionary<int, OfflineDMXInterfacePortSettings>();

                    foreach (ManagedTreeItem portTree in node.GetChildren("Port"))
                    {
                        DMXPortMetadata m = DMXPortMetadataFromManagedTree(portTree);
                        if (m == null) continue;
                        portMetadata.Add(m);

                        if (m.IsOutput)
                        {
                            // A missing flag reads as disabled and a missing address as null.
                            outp[m.Port] = new OfflineDMXInterfacePortSettings
                            {
                                Enabled = portTree.hasValue<bool>("OutputEnabled") && portTree.getValue<bool>("OutputEnabled"),
                                Address =
                                    portTree.hasValue<DMXAddress>("OutputAddress")
                                        ? portTree.getValue<DMXAddress>("OutputAddress")
                                        : (DMXAddress?) null
                            };
                        }

                        if (m.IsInput)
                        {
                            inp[m.Port] = new OfflineDMXInterfacePortSettings
                            {
                                Enabled = portTree.hasValue<bool>("InputEnabled") && portTree.getValue<bool>("InputEnabled"),
                                Address =
                                    portTree.hasValue<DMXAddress>("InputAddress")
                                        ? portTree.getValue<DMXAddress>("InputAddress")
                                        : (DMXAddress?) null
                            };
                        }
                    }

                    var interfaceMetadata = new DMXInterfaceMetadata(node.getValue<string>("VendorID"), node.getValue<string>("ModelID"),
                                node.getValue<string>("SerialNr"),
                                node.getValue<string>("Vendor"), node.getValue<string>("Model"), string.Empty,
                                portMetadata.AsReadOnly(), false, node.hasValue<bool>("IsGeneric") && node.getValue<bool>("IsGeneric"));
                    if (node.hasValue<int>("Instance"))
                        interfaceMetadata.GenericInstanceNumber = node.getValue<int>("Instance");

                    if (node.hasValue<bool>("HasRDM"))
                        interfaceMetadata.HasRDM = node.getValue<bool>("HasRDM");

                    offlineInterfaces[id] = new OfflineDMXInterfaceMetadata(interfaceMetadata,
                        node.hasValue<bool>("Enabled") && node.getValue<bool>("Enabled"), outp, inp);
                }
            }
        }

        /// <summary>
        /// Writes each offline entry in the same node layout as saveInterface, plus HasRDM, so both
        /// loaders can read it back. Parameter children are copied from the loaded node with the
        /// same ID, which keeps the saved parameters of interfaces that are currently missing.
        /// </summary>
        protected virtual void saveOfflineInterfaces(ManagedTreeItem saveTo)
        {
            lock (offlineInterfaces)
            {
                foreach (OfflineDMXInterfaceMetadata off in offlineInterfaces.Values)
                {
                    ManagedTreeItem item = new ManagedTreeItem("DMXInterface");
                    item.setValue("InterfaceID", off.Metadata.InterfaceID);
                    item.setValue("VendorID", off.Metadata.VendorID);
                    item.setValue("ModelID", off.Metadata.ModelID);
                    item.setValue("Vendor", off.Metadata.Vendor);
                    item.setValue("Model", off.Metadata.Model);
                    item.setValue("SerialNr", off.Metadata.SerialNr);
                    item.setValue("Enabled", off.Enabled);
                    item.setValue("IsGeneric", off.Metadata.GenericInterface);
                    item.setValue("HasRDM", off.Metadata.HasRDM);
                    if (off.Metadata.GenericInstanceNumber.HasValue && off.Metadata.GenericInterface)
                        item.setValue("Instance", off.Metadata.GenericInstanceNumber);

                    //Save Port Metadata
                    foreach (DMXPortMetadata portMetadata in off.Metadata.PortMetadata)
                    {
                        ManagedTreeItem portItem = DMXPortMetadataToManagedTree(portMetadata);

                        // Port settings are written only for the directions that the entry has
                        // settings for.
                        if (off.Inputs.ContainsKey(portMetadata.Port))
                        {
                            portItem.setValue("InputEnabled", off.Inputs[portMetadata.Port].Enabled);
                            if (off.Inputs[portMetadata.Port].Address != null)
                                portItem.setValue("InputAddress", off.Inputs[portMetadata.Port].Address.Value);
                        }

                        if (off.Outputs.ContainsKey(portMetadata.Port))
                        {
                            portItem.setValue("OutputEnabled", off.Outputs[portMetadata.Port].Enabled);
                            if (off.Outputs[portMetadata.Port].Address != null)
                                portItem.setValue("OutputAddress", off.Outputs[portMetadata.Port].Address.Value);
                        }

                        item.AddChild(portItem);
                    }

                    if (loadedResource != null)
                    {
                        var indev = loadedResource.ManagedData.GetChildren("DMXInterface").FirstOrDefault(
                            c =>
                                c.hasValue<string>("InterfaceID") && c.getValue<string>("InterfaceID").Equals(off.Metadata.InterfaceID));
                        if (indev != null)
                        {
                            item.AddChildren(
                                indev.GetChildren("Parameter").Select(c => c.Clone()));
                        }
                    }

                    saveTo.AddChild(item);
                }
            }
        }

        /// <summary>
        /// All four flags are stored so that DMXPortMetadataFromManagedTree can rebuild the port
        /// kind.
        /// </summary>
        private ManagedTreeItem DMXPortMetadataToManagedTree(DMXPortMetadata portMetadata)
        {
            ManagedTreeItem item = new ManagedTreeItem("Port");
            item.setValue("Port", portMetadata.Port);
            item.setValue("IsOutput", portMetadata.IsOutput);
            item.setValue("IsInput", portMetadata.IsInput);
            item.setValue("IsDuplex", portMetadata.IsDuplex);

            return item;
        }

        /// <summary>
        /// Rebuilds a port from its four saved flags, checked in order: duplex first, then input
        /// and output together as simplex, then input only, then output only. A missing flag, no
        /// direction at all, or a deserialization error gives null.
        /// </summary>
        private DMXPortMetadata DMXPortMetadataFromManagedTree(ManagedTreeItem tree)
        {
            if (!(tree.hasValue<int>("Port") && tree.hasValue<bool>("IsOutput") && tree.hasValue<bool>("IsInput") &&
                  tree.hasValue<bool>("IsDuplex")))
                return null;

            try
            {
                int num = tree.getValue<int>("Port");
                if (tree.getValue<bool>("IsDuplex"))
                    return DMXPortMetadata.GetDuplexPort(num);

                bool isInput = tree.getValue<bool>("IsInput");
                bool isOutput = tree.getValue<bool>("IsOutput");

                if (isInput && isOutput)
                    return DMXPortMetadata.GetSimplexPort(num);

                if (isInput)
                    return DMXPortMetadata.GetInputPort(num);

                if (isOutput)
                    return DMXPortMetadata.GetOutputPort(num);

                log.Warn("Very Strange DMXPortMetadata Values {0}/false/false/false", num);
            }
            catch (Exception e)
            {
                log.Error("Error deserializing DMXPortMetadata", e);
            }

            return null;
        }

        #endregion

        #region Application Store Security

        /// <summary>
        /// Encrypts the challenge with AES from Aes.Create, using the GUID's 16 bytes as both key
        /// and IV. Disposing the CryptoStream before ToArray flushes the final padded block. With
        /// the default PKCS7 padding, a 16-byte challenge becomes 32 bytes.
        /// </summary>
        private byte[] ProcessChallenge(byte[] challenge)
        {
            using (var aes = Aes.Create())

            using (var encryptor = aes.CreateEncryptor(EXCHANGE_GUID.ToByteArray(), EXCHANGE_GUID.ToByteArray()))

            using (var memStream = new MemoryStream())
            {
                using (var cryStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write))
                {
                    cryStream.Write(challenge, 0, challenge.Length);
                }
                return memStream.ToArray();
            }
        }

        #endregion

        #region Heartbeat

        /// <summary>
        /// Disables and then re-enables the interface. The flag makes SetEnabledInternal skip the
        /// 40-tick startup grace, so the counter reset in ProcessHeartbeat applies instead.
        /// </summary>
        private void RestartInterfaceDueToHeartbeat(DMXInterfaceBag interf)
        {
            log.Warn("Restarting Interface {0}/{1} because of missing Heartbeat!", interf.Metadata.Model,
                interf.Metadata.InterfaceID);
            interf.SetEnabled(false);
            interf.SetEnabled(true, true);
        }

        #endregion

        #region Energy Preserve Modes

        /// <summary>
        /// Remembers and disables every enabled live interface. The set is cleared first, so only
        /// the latest suspend counts.
        /// </summary>
        protected void SuspendInterfaces()
        {
            lock (_enabledBeforeSuspend)
            {
                _enabledBeforeSuspend.Clear();
                foreach (string id in _dmxInterfaces.Keys.Where(c => GetEnabled(c)))
                {
                    _enabledBeforeSuspend.Add(id);
                    SetEnabled(id, false);
                }
            }
            log.Debug("Power suspend: disabled interfaces");
        }

        /// <summary>
        /// Re-enables only the remembered interfaces, each of which also gets the current frame
        /// through SetEnabled, then forgets them.
        /// </summary>
        protected void ResumeInterfaces()
        {
            lock (_enabledBeforeSuspend)
            {
                foreach (var id in _enabledBeforeSuspend)
                    SetEnabled(id, true);

                _enabledBeforeSuspend.Clear();
            }
            log.Debug("Power resume: enabled interfaces");
        }

        /// <summary>
        /// Power modes other than Resume and Suspend are ignored.
        /// </summary>
        private void Win32_PowerModeChanged(object sender, PowerModeChangedEventArgs args)
        {
            switch (args.Mode)
            {
                case PowerModes.Resume:
                    ResumeInterfaces();
                    break;
                case PowerModes.Suspend:
                    SuspendInterfaces();
                    break;
            }
        }

        #endregion

        #region Internal Classes

        /// <summary>
        /// A saved interface whose factory does not list it (yet), with its settings.
        /// </summary>
        private class OfflineDMXInterfaceMetadata
        {
            public readonly DMXInterfaceMetadata Metadata;
            /// <summary>
            /// Per-port saved settings keyed by port number. Ports absent here read as disabled in
            /// the state getters and cannot be changed by the setters.
            /// </summary>
            public readonly Dictionary<int, OfflineDMXInterfacePortSettings> Outputs;
            public readonly Dictionary<int, OfflineDMXInterfacePortSettings> Inputs;

            public OfflineDMXInterfaceMetadata(DMXInterfaceMetadata metadata, bool enabled,
                Dictionary<int, OfflineDMXInterfacePortSettings> outputs,
                Dictionary<int, OfflineDMXInterfacePortSettings> inputs)
            {
                Metadata = metadata;
                Enabled = enabled;
                Outputs = outputs;
                Inputs = inputs;
            }

            public bool Enabled { get; set; }
        }

        /// <summary>
        /// Mutable, so the setters update an offline entry in place.
        /// </summary>
        private class OfflineDMXInterfacePortSettings
        {
            public bool Enabled { get; set; }
            public DMXAddress? Address { get; set; }
        }

        /// <summary>
        /// Wraps one live driver with per-port DMX addresses, send error counters, sent-byte
        /// counters and heartbeat bookkeeping. Driver calls for sending, enabling, port states,
        /// parameters and RDM run on worker tasks, and the bag waits for each at most
        /// INTERFACE_TIMEOUT. As an IValueSource it is recorded as the source of the DMX-in values
        /// it delivers.
        /// </summary>
        private class DMXInterfaceBag : IValueSource
        {
            public event EventHandler<DMXInterfaceEnabledChangedEventArgs> DMXInterfaceEnabledChanged;
            public readonly IDMXInterface Interface;
            /// <summary>
            /// Last state reported by InterfaceWorkingChanged; read only when the driver supports
            /// that event.
            /// </summary>
            private bool _working;

            private readonly ConcurrentDictionary<int, DMXAddress?> dmxInAddresses =
                new ConcurrentDictionary<int, DMXAddress?>();

            private readonly ConcurrentDictionary<int, DMXAddress?> dmxOutAddresses =
                new ConcurrentDictionary<int, DMXAddress?>();

            /// <summary>
            /// Failure score per port: +1 for each failed send and -1, never below 0, for each
            /// successful one. Reaching 5 disables the port.
            /// </summary>
            private readonly ConcurrentDictionary<int, int> errorPorts = new ConcurrentDictionary<int, int>();

            /// <summary>
            /// Bytes sent per port since the interface or that port was last enabled; read through
            /// the indexer and PortUsage.
            /// </summary>
            private readonly ConcurrentDictionary<int, ulong> portSentValues = new ConcurrentDictionary<int, ulong>();

            /// <summary>
            /// Subscribes to working changes, then reads the current state. Heartbeat handling is
            /// set up only when the driver offers the HEARTBEAT option with a positive interval,
            /// and HasHeartbeat stays fixed after that.
            /// </summary>
            public DMXInterfaceBag(IDMXInterface interf)
            {
                Interface = interf;
                // Registrate Change Event
                Interface.InterfaceWorkingChanged +=
                    (o, args) => Working = args.NewState;
                // Retreive current Working state
                Working = Interface.GetInterfaceWorking();

                if ((Interface.Options & EDMXInterfaceOptions.HEARTBEAT) != 0 && Interface.HeartbeatMsInterval > 0)
                {
                    Interface.Heartbeat += Interface_Heartbeat;
                    HasHeartbeat = true;
                }
            }

            public ESendMode SendMode => Interface.SendMode;

            #region Heartbeat

            /// <summary>
            /// Refills the tick counter to at least the driver's interval in 50 ms ticks: 1000 ms
            /// gives 20, 200 ms gives 4, and anything under 100 ms gives 1. Max keeps a larger
            /// startup grace from being cut short. Every 100th heartbeat removes one recorded
            /// restart.
            /// </summary>
            private void Interface_Heartbeat(object sender, EventArgs e)
            {
                int c = Math.Max(1, Interface.HeartbeatMsInterval / HEARTBEAT_INTERVAL_MS);
                HeartbeatCounter = Math.Max(HeartbeatCounter, c);
                HeartbeatsRecieved++;
                if (HeartbeatsRecieved % 100 == 0 && HeartbeatRestarts > 0)
                    HeartbeatRestarts--;
            }

            public bool HasHeartbeat { get; }

            /// <summary>
            /// Ticks left before a heartbeat counts as missed. ProcessHeartbeat lowers it every 50
            /// ms, and it goes negative while heartbeats are missing.
            /// </summary>
            public int HeartbeatCounter { get; set; }

            public int HeartbeatRestarts { get; set; }

            public long HeartbeatsRecieved { get; private set; }

            #endregion

            #region DMX Addresses stuff

            public DMXInterfaceMetadata Metadata => Interface.Metadata;

            public void SetDMXOutAddress(int port, DMXAddress? address)
            {
                dmxOutAddresses[port] = address;
            }

            public DMXAddress? GetDMXOutAddress(int port)
            {
                DMXAddress? address;
                if (dmxOutAddresses.TryGetValue(port, out address))
                    return address;

                return null;
            }

            /// <summary>
            /// Falls back to 1 when no address is set. Single() needs exactly one address, which
            /// the manager's public setters require.
            /// </summary>
            public int GetDMXOutAddressInt(int port)
            {
                DMXAddress? add = GetDMXOutAddress(port);
                return add == null ? 1 : add.Value.Adresses.Single();
            }

            public void SetDMXInAddress(int port, DMXAddress? address)
            {
                dmxInAddresses[port] = address;
            }

            public DMXAddress? GetDMXInAddress(int port)
            {
                DMXAddress? address;
                if (dmxInAddresses.TryGetValue(port, out address))
                    return address;

                return null;
            }

            /// <summary>
            /// Only configured, non-null addresses, copied into an array.
            /// </summary>
            public IEnumerable<DMXAddress> GetUsedDMXInAddresses()
            {
                return dmxInAddresses.Values.NotNull().ToArray();
            }

            public IEnumerable<DMXAddress> GetUsedDMXOutAddresses()
            {
                return dmxOutAddresses.Values.NotNull().ToArray();
            }

            public int GetDMXInAddressInt(int port)
            {
                DMXAddress? add = GetDMXInAddress(port);
                return add == null ? 1 : add.Value.Adresses.Single();
            }

            #endregion

            #region Send Methods

            /// <summary>
            /// Runs the driver send on a worker task and waits at most 1500 ms. A timeout or
            /// exception is logged and scored. When the score reaches 5 the output port is disabled
            /// and false is returned; every other outcome returns true. For example, fail, fail,
            /// ok, fail, fail, fail scores 1, 2, 1, 2, 3, 4 and still returns true. A timed-out
            /// send keeps running on its task.
            /// </summary>
            public bool SendDMXValuesToInterface(int port, int address, byte[] values)
            {
                // Apparently some interfaces are broken and don't work with the send queue thread.

                try
                {
                    Task t = Task.Run(new Action(() => SendDMXValuesToInterfaceInternal(port, address, values)));
                    if (t.Wait(INTERFACE_TIMEOUT))
                        decrementErrorCounter(port);
                    else
                        throw new TimeoutException("Timeout");
                }
                catch (Exception e)
                {
                    log.Warn("Error when sending DMX Values to Interface (Port) {0}({2}): {1}", e,
                        Metadata.InterfaceID, e.Message, port);
                    int errors = incrementErrorCounter(port);
                    if (errors >= 5)
                    {
                        log.Error("Interface (Port) {0} ({1}) has 5 send Errors. It will be disabled!", Metadata.InterfaceID, port);
                        SetOutputState(port, false);
                        return false;
                    }
                }
                return true;
            }

            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            private void SendDMXValuesToInterfaceInternal(int port, int address, byte[] values)
            {
                Interface.SendDMX(port, address, values);
                // Counted only after the driver call returns, so failed sends add nothing to
                // PortUsage.
                portSentValues.AddOrUpdate(port, (ulong)values.Length, (a, b) => (ulong) values.Length + b);
            }

            /// <summary>
            /// Single-value counterpart with the same timeout, scoring and port disabling.
            /// </summary>
            public bool SendDMXValueToInterface(int port, int address, byte value)
            {
                try
                {
                    Task t = Task.Run(new Action(() => SendDMXValueToInterfaceInternal(port, address, value)));
                    if (t.Wait(INTERFACE_TIMEOUT))
                        decrementErrorCounter(port);
                    else
                        throw new TimeoutException("Timeout");
                }
                catch (Exception e)
                {
                    log.Warn("Error when sending DMX Value to Interface (Port) {0}({2}): {1}", e,
                        Metadata.InterfaceID, e.Message, port);
                    int errors = incrementErrorCounter(port);
                    if (errors >= 5)
                    {
                        log.Error("Interface (Port) {0} ({1}) has 5 send Errors. It will be disabled!", Metadata.InterfaceID, port);
                        SetOutputState(port, false);
                        return false;
                    }
                }
                return true;
            }

            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            private void SendDMXValueToInterfaceInternal(int port, int address, byte value)
            {
                Interface.SendDMX(port, address, value);
                portSentValues.AddOrUpdate(port, 1UL, (a, b) => b + 1);
            }

            #endregion

            #region Enabled State

            /// <summary>
            /// Runs the driver call on a worker task and waits at most INTERFACE_TIMEOUT (1500 ms).
            /// On timeout it returns TIMEOUT while the task may still finish later. The RDM state
            /// follows only if the enable succeeded.
            /// </summary>
            public EEnableResult SetEnabled(bool state, bool byHeartbeatRestart = false)
            {
                Stopwatch sw = Stopwatch.StartNew();
                Task<EEnableResult> t = Task.Run(() => SetEnabledInternal(state, byHeartbeatRestart));
                // Both continuations run whenever the task finishes, even after the caller has
                // already received TIMEOUT. The RDM state follows only a run that completed
                // without fault and returned OK.
                t.ContinueWith(x => LogTime(sw, "SetEnabled", state));
                t.ContinueWith(x => { if (x.Result == EEnableResult.OK) SetRDMEnabledInternal(state); }, TaskContinuationOptions.OnlyOnRanToCompletion);
                if (t.Wait(INTERFACE_TIMEOUT))
                    return t.Result;
                return EEnableResult.TIMEOUT;
            }

            /// <summary>
            /// Reads the old state before setting it, so the log line, the counter reset and the
            /// change event happen only on a real change. Switching on clears all per-port byte
            /// counts and, unless called from a heartbeat restart, grants 40 ticks of startup
            /// grace. An EnableException is mapped by GetResultFromException; any other exception
            /// gives ERROR.
            /// </summary>
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            private EEnableResult SetEnabledInternal(bool state, bool byHeartbeatRestart)
            {
                try
                {
                    bool old = GetEnabled();
                    Interface.Enabled = state;

                    if (old != state)
                        log.Debug("{1} Interface {0}.",
                            Interface.Metadata.ToDisplayString(),
                            state ? "Enabled" : "Disabled");

                    if (state && !old)
                    {
                        portSentValues.Clear();
                        if (!byHeartbeatRestart && HasHeartbeat)
                            HeartbeatCounter = HeartbeatCounter = 40; // Give it 2 Seconds for startup
                    }

                    if (old != state)
                        EnabledChanged(state);

                    return EEnableResult.OK;
                }
                catch (EnableException e)
                {
                    log.Error("Unable to enable Interface {0} due to: {1}", Interface.Metadata.ToDisplayString(),
                        e.Message);
                    return GetResultFromException(e);
                }
                catch (Exception e)
                {
                    log.Error("Error setting interface {0} enabled state to {1}:", e,
                        Interface.Metadata.ToDisplayString(),
                        state);
                }
                return EEnableResult.ERROR;
            }

            public bool GetEnabled()
            {
                return Interface.Enabled;
            }

            #endregion

            #region enabled state of ports

            /// <summary>
            /// Same pattern as SetEnabled: at most a 1500 ms wait, TIMEOUT otherwise, and the
            /// port's RDM state follows only on OK.
            /// </summary>
            public EEnableResult SetOutputState(int port, bool state)
            {
                Stopwatch sw = Stopwatch.StartNew();
                Task<EEnableResult> t = Task.Run(() => SetOutputStateInternal(port, state));
                t.ContinueWith(x => LogTime(sw, "SetOutputState", port + ", " + state));
                t.ContinueWith(x => { if (x.Result == EEnableResult.OK) SetPortRDMStateInternal(port, state); }, TaskContinuationOptions.OnlyOnRanToCompletion);
                if (t.Wait(INTERFACE_TIMEOUT))
                    return t.Result;
                return EEnableResult.TIMEOUT;
            }

            /// <summary>
            /// Switching a port on from off drops its byte count so its usage starts again from
            /// zero. The change event reports the port as an output port.
            /// </summary>
            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            private EEnableResult SetOutputStateInternal(int port, bool state)
            {
                try
                {
                    bool old = GetOutputState(port);
                    Interface.SetOutputState(port, state);

                    if (old != state)
                        log.Debug("{2} Interface {0} Output Port {1}",
                            Interface.Metadata.ToDisplayString(),
                            port,
                            state ? "Enabled" : "Disabled");

                    if (state && !old)
                    {
                        ulong o;
                        portSentValues.TryRemove(port, out o);
                    }

                    if (old != state)
                        EnabledChanged(state, -1, port);

                    return EEnableResult.OK;
                }
                catch (EnableException e)
                {
                    log.Error("Unable to enable Interface {0} output port {1} due to: {2}",
                        Interface.Metadata.ToDisplayString(), port, e.Message);
                    return GetResultFromException(e);
                }
                catch (Exception e)
                {
                    log.Error("Error setting interface {0} output state of port {1} state to {2}:", e,
                        Interface.Metadata.ToDisplayString(), port, state);
                }
                return EEnableResult.ERROR;
            }

            public bool GetOutputState(int port)
            {
                return Interface.GetOutputState(port);
            }

            /// <summary>
            /// Same wait and TIMEOUT handling as SetOutputState, but with no RDM follow-up.
            /// </summary>
            public EEnableResult SetInputState(int port, bool state)
            {
                Stopwatch sw = Stopwatch.StartNew();
                Task<EEnableResult> t = Task.Run(() => SetInputStateInternal(port, state));
                t.ContinueWith(x => LogTime(sw, "SetInputState", port + ", " + state));
                if (t.Wait(INTERFACE_TIMEOUT))
                    return t.Result;
                return EEnableResult.TIMEOUT;
            }

            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            private EEnableResult SetInputStateInternal(int port, bool state)
            {
                try
                {
                    bool old = GetInputState(port);
                    Interface.SetInputState(port, state);

                    if (old != state)
                    {
                        log.Debug("{2} Interface {0} Input Port {1}",
                            Interface.Metadata.ToDisplayString(),
                            port,
                            state ? "Enabled" : "Disabled");
                        EnabledChanged(state, port);
                    }
                    return EEnableResult.OK;
                }
                catch (EnableException e)
                {
                    log.Error("Unable to enable Interface {0} input port {1} due to: {2}",
                        Interface.Metadata.ToDisplayString(), port, e.Message);
                    return GetResultFromException(e);
                }
                catch (Exception e)
                {
                    log.Error("Error setting interface {0} input state of port {1} state to {2}:", e,
                        Interface.Metadata.ToDisplayString(), port, state);
                }

                return EEnableResult.ERROR;
            }

            /// <summary>
            /// Only CONFIGURATION_ERROR gets its own result; every other reason becomes ERROR.
            /// </summary>
            private static EEnableResult GetResultFromException(EnableException e)
            {
                switch (e.Reason)
                {
                    case EnableException.EReason.CONFIGURATION_ERROR:
                        return EEnableResult.CONFIG_ERROR;
                }

                return EEnableResult.ERROR;
            }

            public bool GetInputState(int port)
            {
                return Interface.GetInputState(port);
            }

            #endregion

            #region Lock State

            /// <summary>
            /// An interface sends and receives only while the driver reports working and is
            /// enabled.
            /// </summary>
            public bool SendValues => Working && Interface.Enabled;

            /// <summary>
            /// A port sends only with an out address set and its output state on. The address is
            /// checked locally, while the state is queried from the driver.
            /// </summary>
            public bool DoSendValues(int port)
            {
                return SendValues && GetDMXOutAddress(port) != null && GetOutputState(port);
            }

            /// <summary>
            /// Receiving needs an in address and the driver's input state on, besides SendValues.
            /// </summary>
            public bool DoReceiveValues(int port)
            {
                return SendValues && GetDMXInAddress(port) != null && GetInputState(port);
            }

            private int incrementErrorCounter(int port)
            {
                int v = errorPorts.AddOrUpdate(port, 1, (a, b) => b + 1);
                return v;
            }

            private void decrementErrorCounter(int port)
            {
                errorPorts.AddOrUpdate(port, 0, (a, b) => Math.Max(0, b - 1));
            }

            #endregion

            #region Parameters

            public IEnumerable<DMXInterfaceParameter> Parameters => Interface.Parameters;


            public object GetParameter(string parameter)
            {
                return Interface.GetParameter(parameter);
            }

            /// <summary>
            /// Returns false on timeout; a late result is used only for the timing log.
            /// </summary>
            public bool SetParameter(string parameter, object value)
            {
                Stopwatch sw = Stopwatch.StartNew();
                var t = Task.Run(() => Interface.SetParameter(parameter, value));
                t.ContinueWith(x => LogTime(sw, "SetParameter", parameter + ", " + LumosTools.ObjectToString(value, LumosTools.EStringBehavior.NULL_STRING)));
                return t.Wait(INTERFACE_TIMEOUT) && t.Result;
            }

            public bool TestParameter(string parameter, object value)
            {
                return Interface.TestParameter(parameter, value);
            }

            #endregion

            #region Other Properties

            /// <summary>
            /// Uses the cached event value when the driver raises InterfaceWorkingChanged, and
            /// otherwise polls the driver on every read.
            /// </summary>
            public bool Working
            {
                get
                {
                    if (Interface.SupportsWorkingChangedEvent)
                        return _working;
                    return Interface.GetInterfaceWorking();
                }
                private set { _working = value; }
            }

            #endregion

            #region IValueSource

            string IValueSource.SourceID => Interface.Metadata.InterfaceID;

            /// <summary>
            /// Name shown for this source: model and serial number.
            /// </summary>
            string IValueSource.Name => $"{Interface.Metadata.Model} {Interface.Metadata.SerialNr}";

            bool IValueSource.Active => Interface.Enabled;

            #endregion

            #region RDM

            /// <summary>
            /// False for drivers that do not implement IRDMInterface.
            /// </summary>
            public bool HasRDM
            {
                get
                {
                    var rdmInt = Interface as IRDMInterface;
                    return rdmInt?.HasRDM ?? false;
                }
            }

            /// <summary>
            /// Gives null when the driver has no RDM, false on timeout or driver error, and true
            /// otherwise.
            /// </summary>
            public bool? SetRDMEnabled(bool state)
            {
                Stopwatch sw = Stopwatch.StartNew();
                var t = Task.Run(() => SetRDMEnabledInternal(state));
                t.ContinueWith(x => LogTime(sw, "SetRDMEnabled", state));
                if (!t.Wait(INTERFACE_TIMEOUT)) return false;
                return t.Result;
            }

            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            private bool? SetRDMEnabledInternal(bool state)
            {
                var rdmInt = Interface as IRDMInterface;
                if (rdmInt == null)
                    return null;

                try
                {
                    rdmInt.EnabledRDM = state;

                    return true;
                }
                catch (Exception e)
                {
                    log.Error("Error setting interface {0} rdm enabled state to {1}:", e, Interface.Metadata, state);
                }

                return false;
            }

            public bool? GetRDMEnabled()
            {
                var rdmInt = Interface as IRDMInterface;
                return rdmInt?.EnabledRDM;
            }

            /// <summary>
            /// Same results as SetRDMEnabled, for one port.
            /// </summary>
            public bool? SetPortRDMState(int port, bool state)
            {
                Stopwatch sw = Stopwatch.StartNew();
                var t = Task.Run(() => SetPortRDMStateInternal(port, state));
                t.ContinueWith(x => LogTime(sw, "SetPortRDMState", port + ", " + state));
                if (!t.Wait(INTERFACE_TIMEOUT)) return false;
                return t.Result;
            }


            [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
            private bool? SetPortRDMStateInternal(int port, bool state)
            {
                var i = Interface as IRDMInterface;
                if (i == null)
                    return null;

                try
                {
                    i.SetPortRDMState(port, state);

                    return true;
                }
                catch (Exception e)
                {
                    log.Error("Error setting interface {0} output state of {1} state to {2}:", e, Interface.Metadata,
                        port, state);
                }

                return false;
            }

            public bool? GetPortRDMState(int port)
            {
                var i = Interface as IRDMInterface;
                return i?.GetPortRDMState(port);
            }

            #endregion

            #region PortUsage

            /// <summary>
            /// Bytes sent on a port since its counter was last cleared, or 0 if none.
            /// </summary>
            public ulong this[int port]
            {
                get
                {
                    ulong v;
                    return portSentValues.TryGetValue(port, out v) ? v : 0;
                }
            }

            /// <summary>
            /// Built from a ToArray snapshot, so later sends do not change the returned dictionary.
            /// </summary>
            public IReadOnlyDictionary<int, ulong> PortUsage
            {
                get { return portSentValues.ToArray().ToDictionary(c => c.Key, c => c.Value).AsReadOnly(); }
            }

            #endregion

            private static readonly ILumosLog log = LumosLogger.getInstance(typeof(DMXInterfaceBag));

            #region Eventhandlers / Hooks

            /// <summary>
            /// The event type defaults to Interface. An input port makes it Input, and an output
            /// port makes it Output, which wins if both are given. The port passed is the input
            /// port for Input and outputPort otherwise, so interface-level events carry -1. Nothing
            /// is built when no one listens.
            /// </summary>
            private void EnabledChanged(bool enabled, int inputPort = -1, int outputPort = -1)
            {
                if (DMXInterfaceEnabledChanged == null)
                    return;

                var t = DMXInterfaceEnabledChangedEventArgs.EType.Interface;
                if (inputPort != -1) t = DMXInterfaceEnabledChangedEventArgs.EType.Input;
                if (outputPort != -1) t = DMXInterfaceEnabledChangedEventArgs.EType.Output;

                var ea = new DMXInterfaceEnabledChangedEventArgs(Metadata, enabled, t,
                    t == DMXInterfaceEnabledChangedEventArgs.EType.Input ? inputPort : outputPort);
                DMXInterfaceEnabledChanged(Metadata, ea);
            }

            #endregion

            /// <summary>
            /// Called from task continuations, so the measured time runs until the driver call
            /// really ended. Under 20 ms nothing is logged; under 100 ms it logs at debug, under
            /// 500 ms at info, and otherwise as a warning.
            /// </summary>
            private void LogTime(Stopwatch sw, string method, object parameter)
            {
                sw.Stop();
                if (sw.ElapsedMilliseconds < 20) return;
                if (sw.ElapsedMilliseconds < 100)
                    log.Debug("Execution of {0}: {1} took {2} ms in Interface {3}", method, parameter,
                        sw.ElapsedMilliseconds, Interface.Metadata.InterfaceID);
                else if (sw.ElapsedMilliseconds < 500)
                    log.Info("Execution of {0}: {1} took {2} ms in Interface {3}", method, parameter,
                        sw.ElapsedMilliseconds, Interface.Metadata.InterfaceID);
                else
                    log.Warn("Execution of {0}: {1} took {2} ms in Interface {3}", method, parameter,
                        sw.ElapsedMilliseconds, Interface.Metadata.InterfaceID);
            }
        }

        #endregion
    }
}
