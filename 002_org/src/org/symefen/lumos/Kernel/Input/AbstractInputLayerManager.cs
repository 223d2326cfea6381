/*
 * Connects input layers, which supply channels, to input listeners, which consume their values,
 * and keeps each registry in its own locked dictionary. A value reported for a channel goes
 * through sendInfoToCallback to that channel's callback list, where each linked listener's
 * callback may convert it through a filter graph and skips values equal to the last one sent.
 * While a learn callback is installed, the same values also feed per-channel learn state. Links
 * are written to and read from a managed tree, and links that can't be resolved on load are parked
 * and retried whenever a layer or listener registers. Feedback runs the other way: each listener
 * has live channels that its values are pushed back to, and a channel belongs to one listener's
 * feedback list at a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using log4net;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Input.Graph;
using org.symefen.lumos.Kernel.Resource;
using org.symefen.lumos.Kernel.Run;
using LumosLIB.Kernel.FilterGraph.Graph;
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Input
{
    /// <summary>
    /// Subclasses supply the session name, the graph manager, the fake ID persistence and the
    /// public feedback entry points. They typically route feedback to the protected *Internal
    /// methods at the end of this class.
    /// </summary>
    public abstract class AbstractInputLayerManager : AbstractManagerAndService, IGUIInputLayerManager
    {
        /// <summary>
        /// At most one learn session is active at a time. putLearnCallback only installs a callback
        /// when this is null.
        /// </summary>
        private InputLayerLearnCallback _learnCallback;

        /// <summary>
        /// Layers keyed by their ID. registerInputLayer rejects duplicate IDs, so each key maps to
        /// exactly one layer.
        /// </summary>
        private readonly Dictionary<InputID, IInputLayer> registeredInputLayers = new Dictionary<InputID, IInputLayer>();
        /// <summary>
        /// Listeners keyed by ListenerID. Link, unlink and feedback code look up the live listener
        /// here through a metadata's ID.ListenerID.
        /// </summary>
        private readonly Dictionary<InputID, IInputListener> registeredInputListeners = new Dictionary<InputID, IInputListener>();
        /// <summary>
        /// One callback list per channel that has at least one linked listener.
        /// deregisterChannelCallback removes the entry once its list becomes empty.
        /// </summary>
        private readonly Dictionary<InputChannelID, ChannelCallbackListBag> registeredCallbacks = new Dictionary<InputChannelID, ChannelCallbackListBag>();

        /// <summary>
        /// Links read from a saved tree that could not be made yet, keyed by channel.
        /// refreshPreloadedListeners retries them, and saveToManagedTree writes them back out, so
        /// unresolved links survive a save.
        /// </summary>
        protected readonly Dictionary<InputChannelID, List<InputListenerMetadata>> preloadedLinks =
            new Dictionary<InputChannelID, List<InputListenerMetadata>>();

        /// <summary>
        /// Learn state per channel, created the first time a channel reports a value during a learn
        /// session. putLearnCallback clears it when a new session starts.
        /// </summary>
        private readonly Dictionary<InputChannelID, ChannelLearnBag> learnMetadatas = new Dictionary<InputChannelID, ChannelLearnBag>();

        /// <summary>
        /// For each listener, the live channels that receive its feedback values.
        /// registerListenerFeedbackInternal keeps each channel in at most one list.
        /// </summary>
        private readonly Dictionary<InputListenerMetadata, List<IInputChannel>> _feedback =
            new Dictionary<InputListenerMetadata, List<IInputChannel>>();

        /// <summary>
        /// Cached ID of the DMX-in layer, built from the session name on first use and reset to
        /// null whenever SessionName is null.
        /// </summary>
        private InputID? dmxInputLayerId;

        /// <summary>
        /// Used as the manager part of the DMX-in layer ID and of listener IDs stored as plain
        /// strings. A null value makes getDMXInInputLayer return null.
        /// </summary>
        public abstract string SessionName { get; }

        protected abstract IGraphManager GraphManager { get; }

        /// <summary>
        /// Both are called only for the innermost Listener entry of a saved chain, that is, the
        /// metadata that has no child written below it.
        /// </summary>
        protected abstract void saveFakeID(InputListenerMetadata meta, ManagedTreeItem item);
        protected abstract void loadFakeID(InputListenerMetadata meta, ManagedTreeItem item, int fileVersion);

        public abstract void registerListenerFeedback(InputListenerMetadata meta, InputChannelMetadata c);

        public abstract void deregisterListenerFeedback(InputListenerMetadata meta, InputChannelMetadata c);

        public abstract void sendFeedback(InputListenerMetadata meta, object newValue);

        /// <summary>
        /// Builds a fresh list under the layer lock, so callers get a snapshot that later
        /// registrations do not change.
        /// </summary>
        public virtual ReadOnlyCollection<InputLayerMetadata> InputLayers
        {
            get
            {
                lock (registeredInputLayers)
                {
                    return registeredInputLayers.Values.Select(c => c.Metadata).ToList().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Linear search over a new snapshot on every call. It returns null when no registered
        /// layer has the ID.
        /// </summary>
        public virtual InputLayerMetadata getInputLayerByID(InputID id)
        {
            return InputLayers.FirstOrDefault(c => c.ID.Equals(id));
        }

        /// <summary>
        /// Resolves through the channel's parent layer. It returns null if that layer is not
        /// registered or does not list the channel, which lets the link queries below silently drop
        /// channels of unregistered layers.
        /// </summary>
        public virtual InputChannelMetadata getInputChannelByID(InputChannelID id)
        {
            InputLayerMetadata layer = getInputLayerByID(id.ParentLayer);

            if (layer != null)
            {
                return layer.InputChannels.FirstOrDefault(c => c.ID.Equals(id));
            }

            return null;
        }

        public virtual bool hasInputLayerRegistered(InputID id)
        {
            lock (registeredInputLayers)
            {
                return registeredInputLayers.ContainsKey(id);
            }
        }

        /// <summary>
        /// Returns the filter graph stored for one listener's link to one channel. It returns null
        /// if the channel has no callbacks, the listener is not linked, or no graph was set.
        /// </summary>
        public LumosLIB.Kernel.FilterGraph.Graph.IGraph GetConnectionGraph(InputChannelID id, InputListenerMetadata listener)
        {
            // ReSharper disable once InconsistentlySynchronizedField
            lock (registeredCallbacks)
            {
                if (registeredCallbacks.ContainsKey(id))
                {
                    ChannelCallbackListBag list = registeredCallbacks[id];
                    ChannelCallbackBag bag = list.GetCallback(listener);
                    if (bag != null)
                    {
                        return bag.UsingGraph;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Uses the first port ID of the graph's input node and the first of its output node. If
        /// either node has no ports the ID is null, and ChannelCallbackBag.Invoke then passes
        /// values through unconverted.
        /// </summary>
        protected bool SetConnectionGraph(InputChannelID id, InputListenerMetadata listener, LumosLIB.Kernel.FilterGraph.Graph.IGraph graph)
        {
            string input = graph.Input.Ports.Select(c => c.ID.PortID).FirstOrDefault();
            string output = graph.Output.Ports.Select(c => c.ID.PortID).FirstOrDefault();

            return SetConnectionGraph(id, listener, graph, input, output);
        }

        /// <summary>
        /// Only replaces the graph of an existing link and returns false when there is none. Links
        /// must therefore be registered through registerChannelCallback before a graph is attached.
        /// </summary>
        protected bool SetConnectionGraph(InputChannelID id, InputListenerMetadata listener, LumosLIB.Kernel.FilterGraph.Graph.IGraph graph, string inputId, string outputId)
        {
            lock (registeredCallbacks)
            {
                if (registeredCallbacks.ContainsKey(id))
                {
                    ChannelCallbackListBag list = registeredCallbacks[id];
                    ChannelCallbackBag bag = list.GetCallback(listener);
                    if (bag != null)
                    {
                        bag.UsingGraph = graph;
                        bag.InputPortID = inputId;
                        bag.OutputPortID = outputId;
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Exposes the live dictionary values without taking a lock. Subclasses read it while a
        /// learn session runs.
        /// </summary>
        protected IEnumerable<ChannelLearnBag> LearnMetadatas
        {
            get { return learnMetadatas.Values; }
        }

        protected InputLayerLearnCallback LearnCallback
        {
            get { return _learnCallback; }
            private set { _learnCallback = value; }
        }

        /// <summary>
        /// Starts a learn session only if none is active, discarding learn state from any earlier
        /// session. A second caller gets false and its callback is ignored.
        /// </summary>
        public virtual bool putLearnCallback(InputLayerLearnCallback cb)
        {
            if (LearnCallback == null)
            {
                LearnCallback = cb;
                learnMetadatas.Clear();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ends the session but leaves learnMetadatas in place, so subclasses can still read the
        /// last learn state until the next putLearnCallback clears it.
        /// </summary>
        protected virtual bool releaseLearnCallback()
        {
            if (LearnCallback != null)
            {
                LearnCallback = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a layer and immediately retries parked links, since the new layer may provide
        /// channels that saved links are waiting for.
        /// </summary>
        public virtual bool registerInputLayer(IInputLayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException("layer", "Layer can't be null!");

            lock (registeredInputLayers)
            {
                // hasInputLayerRegistered takes the same lock again. This works because C#
                // monitors are re-entrant for the owning thread.
                if (hasInputLayerRegistered(layer.ID))
                {
                    String m = "An InputLayer with this ID is already registered: " + layer.ID;
                    log.Error(m);
                    throw new AlreadyRegisteredException(m);
                }

                registeredInputLayers[layer.ID] = layer;

                // Runs while the layer lock is still held. refreshPreloadedListeners takes the
                // layer lock first as well, so it re-enters rather than waits.
                refreshPreloadedListeners();

                log.Debug("Registered InputLayer {0}, ID: {1}", layer.Name, layer.ID);
                return true;
            }
        }

        /// <summary>
        /// Only the layer registry changes here. It returns false when no layer with that ID was
        /// registered.
        /// </summary>
        public virtual bool deregisterInputLayer(IInputLayer layer)
        {
            if (layer == null)
                throw new ArgumentNullException("layer", "Layer can't be null!");

            lock (registeredInputLayers)
            {
                if (registeredInputLayers.Remove(layer.ID))
                {
                    log.Debug("Deregistered InputLayer {0}, ID: {1}", layer.Name, layer.ID);
                    return true;
                }

                return false;
            }
        }

        public virtual bool hasChannelCallbackRegistered(InputChannelID layerChannelID)
        {
            lock (registeredCallbacks)
            {
                return registeredCallbacks.ContainsKey(layerChannelID);
            }
        }

        /// <summary>
        /// Only DMX_IN is handled, and the data argument is not used for it. Every other type
        /// returns null.
        /// </summary>
        public IInputLayer getSpecialInputLayer(ESpecialInputLayerType type, object data)
        {
            switch (type)
            {
                case ESpecialInputLayerType.DMX_IN:
                {
                    return getDMXInInputLayer();
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the DMX-in layer, creating and registering it on first request, so repeated
        /// calls within one session yield the same instance.
        /// </summary>
        private IDMXInputLayer getDMXInInputLayer()
        {
            String sessionName = SessionName;
            if (sessionName == null)
            {
                dmxInputLayerId = null;
                return null;
            }
            if (!dmxInputLayerId.HasValue)
            {
                dmxInputLayerId = new InputID(DMXInInputLayer.DMX_IN_INPUT_LAYER_ID, sessionName);
            }
            lock (registeredInputLayers)
            {
                if (!registeredInputLayers.ContainsKey(dmxInputLayerId.Value))
                {
                    DMXInInputLayer dmxInputLayer = new DMXInInputLayer(this);
                    // Registering also retries parked links, so saved links to DMX-in channels can
                    // resolve as soon as this layer exists.
                    registerInputLayer(dmxInputLayer);
                }

                return (IDMXInputLayer) registeredInputLayers[dmxInputLayerId.Value];
            }
        }

        /// <summary>
        /// Bit flags so one call can report several outcomes. For example, removing a channel's
        /// only listener returns DEREGISTERED | LAST_CALLBACK, which is 6.
        /// </summary>
        [Flags]
        protected enum CallbackRegisterState
        {
            NONE = 0,
            REGISTERED = 1,
            DEREGISTERED = 2,
            LAST_CALLBACK = 4,
            FIRST_CALLBACK = 8
        }

        /// <summary>
        /// Creates the channel's list on first use. Because a new list is empty, FIRST_CALLBACK
        /// always comes with REGISTERED. A listener already linked to the channel yields NONE and
        /// its new callback is dropped.
        /// </summary>
        protected virtual CallbackRegisterState registerChannelCallback(InputChannelID layerChannelID, InputLayerChangedCallback cb, InputListenerMetadata listener, bool internalManaged)
        {
            lock (registeredCallbacks)
            {
                CallbackRegisterState state = CallbackRegisterState.NONE;
                if (!registeredCallbacks.ContainsKey(layerChannelID))
                {
                    registeredCallbacks[layerChannelID] = new ChannelCallbackListBag(layerChannelID);
                    state |= CallbackRegisterState.FIRST_CALLBACK;
                }
                if (registeredCallbacks[layerChannelID].AddCallback(cb, listener, internalManaged))
                {
                    state |= CallbackRegisterState.REGISTERED;
                }
                return state;
            }
        }

        /// <summary>
        /// LAST_CALLBACK means the channel's list became empty and was removed. NONE means the
        /// channel had no list at all.
        /// </summary>
        protected virtual CallbackRegisterState deregisterChannelCallback(InputChannelID layerChannelID, InputListenerMetadata listener)
        {
            lock (registeredCallbacks)
            {
                CallbackRegisterState state = CallbackRegisterState.NONE;
                if (registeredCallbacks.ContainsKey(layerChannelID))
                {
                    if (registeredCallbacks[layerChannelID].RemoveCallback(listener))
                    {
                        state |= CallbackRegisterState.DEREGISTERED;
                    }
                    if (registeredCallbacks[layerChannelID].CallbackCount == 0)
                    {
                        registeredCallbacks.Remove(layerChannelID);
                        state |= CallbackRegisterState.LAST_CALLBACK;
                    }
                }
                return state;
            }
        }

        /// <summary>
        /// Returns true if the channel had linked callbacks or the learn delegate consumed the
        /// value. The learn step runs after the callback lock is released.
        /// </summary>
        protected bool sendInfoToCallback(InputChannelID id, Object newValue)
        {
            bool res = false;
            lock (registeredCallbacks)
            {
                if (registeredCallbacks.ContainsKey(id))
                {
                    registeredCallbacks[id].Invoke(newValue);
                    res = true;
                }
            }
            // Runs even when no listener is linked, so unlinked channels can still be picked up
            // during a learn session.
            res |= sendInfoToLearnDelegate(id, newValue);
            return res;
        }

        /// <summary>
        /// During a learn session, the first value from a channel only records a start point and
        /// returns false. Later numeric values update ActualValue and ask the learn callback
        /// whether the channel can be linked. Outside a session this always returns false.
        /// </summary>
        protected virtual bool sendInfoToLearnDelegate(InputChannelID id, object newValue)
        {
            if (LearnCallback != null)
            {
                // request learn input
                if (!learnMetadatas.ContainsKey(id))
                {
                    // If the channel can't be resolved, no learn state is stored, so the next
                    // value for it is treated as a first value again.
                    InputChannelMetadata channel = getInputChannelByID(id);
                    double start = 0.0;
                    if (channel != null)
                    {
                        if (channel.ChannelType == EInputChannelType.RANGE)
                        {
                            // For RANGE channels the first value becomes the baseline, so Change
                            // measures movement from where the control was. Every other type
                            // starts from 0.
                            start = (double) newValue;
                        }
                        else if (channel.ChannelType == EInputChannelType.JOG)
                        {
                            start = 0.0;
                        }
                        learnMetadatas[id] = new ChannelLearnBag(channel, start);
                    }
                    return false;
                }
                // check if learn input is changed
                ChannelLearnBag bag = learnMetadatas[id];
                // Non-numeric values are ignored after the first one. They do not reach the learn
                // callback.
                if (LumosTools.IsNumeric(newValue))
                {
                    bag.ActualValue = Convert.ToDouble(newValue);
                    bag.CanLink = LearnCallback(id, true);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Asks the owning layer to provide the channel. It reports false when the layer is not
        /// registered or returns no channel.
        /// </summary>
        public virtual bool requestChannel(InputChannelMetadata data)
        {
            lock (registeredInputLayers)
            {
                if (registeredInputLayers.ContainsKey(data.ID.ParentLayer))
                {
                    IInputChannel channel = registeredInputLayers[data.ID.ParentLayer].RequestChannel(data);

                    return channel != null;
                }
            }

            return false;
        }

        /// <summary>
        /// Lists listeners linked to the channel, skipping internally managed links and removing
        /// duplicates.
        /// </summary>
        public virtual ReadOnlyCollection<InputListenerMetadata> linkedListeners(InputChannelMetadata data)
        {
            lock (registeredCallbacks)
            {
                List<InputListenerMetadata> res = new List<InputListenerMetadata>();
                if (registeredCallbacks.ContainsKey(data.ID))
                {
                    res.AddRange(registeredCallbacks[data.ID].Callbacks.Where(c => !c.InternalManaged).Select(c => c.Listener).Distinct());
                }
                return res.AsReadOnly();
            }
        }

        /// <summary>
        /// Collects the channels this listener is linked to by scanning every callback list.
        /// Channels whose layer is no longer registered are skipped, and a channel appears once
        /// even if several callbacks match.
        /// </summary>
        public virtual ReadOnlyCollection<InputChannelMetadata> linkedChannels(InputListenerMetadata data)
        {
            lock (registeredCallbacks)
            {
            Dictionary<InputChannelID, InputChannelMetadata> list = new Dictionary<InputChannelID, InputChannelMetadata>();
            foreach (KeyValuePair<InputChannelID, ChannelCallbackListBag> keyValuePair in registeredCallbacks)
            {
                foreach (ChannelCallbackBag callback in keyValuePair.Value.Callbacks)
                {
                if (!callback.InternalManaged && callback.Listener.Equals(data))
                {
                InputChannelMetadata channelById = getInputChannelByID(keyValuePair.Key);
                if (channelById != null && !list.ContainsKey(channelById.ID))
                {
                list.Add(channelById.ID, channelById);
                                }
                            }
                        }
                    }
                return new List<InputChannelMetadata>(list.Values).AsReadOnly();
            }
        }

        /// <summary>
        /// Builds a new listener-to-channels map on each read, with the same filtering as
        /// linkedChannels. Because it is a fresh copy, callers may unlink while iterating over it.
        /// </summary>
        public virtual Dictionary<InputListenerMetadata, ReadOnlyCollection<InputChannelMetadata>> LinkedChannels
        {
            get
            {
                           lock (registeredCallbacks)
                {
                    Dictionary<InputListenerMetadata, Dictionary<InputChannelID, InputChannelMetadata>> list = new Dictionary<InputListenerMetadata, Dictionary<InputChannelID, InputChannelMetadata>>();
                    foreach (KeyValuePair<InputChannelID, ChannelCallbackListBag> keyValuePair in registeredCallbacks)
                    {
                        foreach (ChannelCallbackBag callback in keyValuePair.Value.Callbacks.Where(c => !c.InternalManaged))
                        {
                        if (!list.ContainsKey(callback.Listener))
                        {
                            list[callback.Listener] = new Dictionary<InputChannelID, InputChannelMetadata>();
                        }
                        InputChannelMetadata channelById = getInputChannelByID(keyValuePair.Key);
                        if (channelById != null && !list[callback.Listener].ContainsKey(channelById.ID))
                        {
                        list[callback.Listener].Add(channelById.ID, channelById);
                    }
                }
                    }
                        Dictionary<InputListenerMetadata, ReadOnlyCollection<InputChannelMetadata>> res = new Dictionary<InputListenerMetadata, ReadOnlyCollection<InputChannelMetadata>>();
                    foreach (KeyValuePair<InputListenerMetadata, Dictionary<InputChannelID, InputChannelMetadata>> kvp in list)
                    {
                        // A listener whose only links point to unresolvable channels got an empty
                        // map, and it is left out of the result.
                        if (kvp.Value.Count > 0)
                        {
                        res[kvp.Key] = kvp.Value.Values.ToList().AsReadOnly();
                    }
                }
                    return res;
                    }
            }
        }

        /// <summary>
        /// Checks only the registry key. Unlike the IInputListener overload below, it never touches
        /// a listener object.
        /// </summary>
        public bool hasInputListenerRegistered(InputID listenerId)
        {
            lock (registeredInputListeners)
            {
                return registeredInputListeners.ContainsKey(listenerId);
            }
        }

        /// <summary>
        /// A listener whose ListenerID can't be read is skipped without error. A duplicate ID
        /// throws AlreadyRegisteredException.
        /// </summary>
        public virtual void registerInputListener(IInputListener listener)
        {
            InputID id;
            if (!TryGetListenerId(listener, out id))
                return;

            lock (registeredInputListeners)
            {
                if (registeredInputListeners.ContainsKey(id))
                {
                    throw new AlreadyRegisteredException("This InputListener is already registered: " + id);
                }
                else
                {
                    registeredInputListeners[id] = listener;
                }
            }
            // Pending links are retried after the listener lock is released: the retry takes the
            // layer lock first, as registering a layer does, so the two can't deadlock.
            refreshPreloadedListeners();
        }

        /// <summary>
        /// Removes only the registry entry. Callbacks already registered for this listener's links
        /// stay in registeredCallbacks.
        /// </summary>
        public virtual void deregisterInputListener(IInputListener listener)
        {
            InputID id;
            if (!TryGetListenerId(listener, out id))
                return;

            lock (registeredInputListeners)
            {
                if (!registeredInputListeners.Remove(id))
                {
                    throw new NotRegisteredException("This InputListener is not registered: " + id);
                }
            }
        }

        /// <summary>
        /// Returns false, rather than throwing, when the listener's ID can't be read.
        /// </summary>
        public virtual bool hasInputListenerRegistered(IInputListener listener)
        {
            InputID id;
            if (!TryGetListenerId(listener, out id))
                return false;

            lock (registeredInputListeners)
            {
                return registeredInputListeners.ContainsKey(id);
            }
        }

        /// <summary>
        /// Flattens every registered listener's root metadata entries into one snapshot. A listener
        /// with no metadata contributes nothing.
        /// </summary>
        public virtual ReadOnlyCollection<InputListenerMetadata> InputListeners
        {
            get
            {
                lock (registeredInputListeners)
                {
                    return registeredInputListeners.Values.SelectMany(c => c.Metadata.NullToEmpty()).ToList().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Matches on ListenerID alone and returns the first root found. It does not check
        /// MetadataID, which getRealInputListener does separately.
        /// </summary>
        public InputListenerMetadata getRootInputListenerByID(InputID listenerId)
        {
            return InputListeners.FirstOrDefault(c => c.ID.ListenerID.Equals(listenerId));
        }

        /// <summary>
        /// Depth-first search through every root and its descendants for the given MetadataID. It
        /// returns null if no entry matches.
        /// </summary>
        public InputListenerMetadata getInputListenerByID(string metadataId) {
            return InputListeners.Select(c => getInputListenerByID(metadataId, c)).NotNull().FirstOrDefault();
        }

        /// <summary>
        /// Checks the node itself before its children, so a parent with a matching ID wins over any
        /// matching descendant.
        /// </summary>
        public InputListenerMetadata getInputListenerByID(string metadataId, InputListenerMetadata parent) {
            if (parent.ID.MetadataID.Equals(metadataId)) {
                return parent;
            }
            return parent.Children.Select(c => getInputListenerByID(metadataId, c)).NotNull().FirstOrDefault();
        }

        /// <summary>
        /// Maps a metadata chain rebuilt from a saved tree onto the live metadata object of the
        /// registered listener. It matches the root by ListenerID and MetadataID, then each level
        /// by MetadataID. Any missing level gives null.
        /// </summary>
        private InputListenerMetadata getRealInputListener(InputListenerMetadata meta) {
            Stack<InputListenerMetadata> stack = new Stack<InputListenerMetadata>();
            while (meta != null) {
                stack.Push(meta);
                meta = meta.Parent;
            }
            // The stack reverses the child-to-root walk, so the root is popped first and the
            // descent goes root to leaf. For a saved chain root "a" with child "b", this returns
            // the live child "b" of the live root "a".
            meta = stack.Pop();
            InputListenerMetadata retVal = getRootInputListenerByID(meta.ID.ListenerID);
            if (retVal == null || !retVal.ID.MetadataID.Equals(meta.ID.MetadataID)) {
                return null;
            }
            while (stack.Count > 0) {
                meta = stack.Pop();
                // SingleOrDefault throws if two live children share the same MetadataID.
                retVal = retVal.Children.SingleOrDefault(c => c.ID.MetadataID.Equals(meta.ID.MetadataID));
                if (retVal == null) {
                    return null;
                }
            }
            return retVal;
        }

        /// <summary>
        /// False if the listener isn't registered or is already linked to this channel. Otherwise
        /// it is true when the listener accepts the channel directly or accepts some type an
        /// adapter graph can convert to.
        /// </summary>
        public virtual bool canLinkInputToListener(InputListenerMetadata listener, InputChannelMetadata data)
        {
            lock (registeredInputListeners) {
                if (registeredInputListeners.ContainsKey(listener.ID.ListenerID)) {
                    if (linkedChannels(listener).Any(c => c.ID.Equals(data.ID))) {
                        return false;
                    }
                    IInputListener l = registeredInputListeners[listener.ID.ListenerID];
                    bool canAttach = l.CanAttachInputChannel(data,listener);
                    if (!canAttach) {
                        return FindAdapterMetadata(data, l, listener) != null;
                    }
                    return canAttach;
                }
                return false;
            }
        }

        /// <summary>
        /// Links a channel to a listener, converting the channel type through an adapter graph when
        /// the listener does not accept it directly. It returns true when the listener supplied a
        /// callback, even if that listener was already linked and no new callback was stored.
        /// </summary>
        public virtual bool linkInputToListener(InputListenerMetadata listener, InputChannelMetadata data)
        {
            lock (registeredInputListeners)
            {
                if (hasInputListenerRegistered(listener.ID.ListenerID))
                {
                    IInputListener l = registeredInputListeners[listener.ID.ListenerID];
                    InputChannelMetadata newData = data;
                    LumosLIB.Kernel.FilterGraph.Graph.IGraph adapterGraph = null;
                    if (!l.CanAttachInputChannel(data, listener))
                    {
                        newData = FindAdapterMetadata(data, l, listener);
                        if (newData == null) {
                            return false;
                        }
                        // The graph converts from the channel's real type to the type the listener
                        // agreed to, so the listener sees values as if the channel had that type.
                        adapterGraph = GraphManager.CreateAdapterGraph(data.ChannelType, newData.ChannelType);
                    }
                    InputLayerChangedCallback callback = l.AttachInputChannel(newData, listener);
                    if (callback != null)
                    {
                        // The callback is keyed by the real channel ID, so values reported by the
                        // layer under that ID reach it.
                        CallbackRegisterState registerState = registerChannelCallback(data.ID, callback, listener, false);

                        // The graph is only attached to a newly stored callback. This keeps a
                        // duplicate link from replacing the graph of the existing one.
                        if (adapterGraph != null && ((registerState & CallbackRegisterState.REGISTERED) == CallbackRegisterState.REGISTERED))
                        {
                            SetConnectionGraph(data.ID, listener, adapterGraph);
                        }

                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Tries the enum values in declaration order, keeping those the graph manager can convert
        /// the channel's type into. It returns a copy of the metadata with the same ID and name but
        /// the first type the listener accepts, or null if none is accepted.
        /// </summary>
        private InputChannelMetadata FindAdapterMetadata(InputChannelMetadata data, IInputListener l, InputListenerMetadata listener) {
            IEnumerable<EInputChannelType> enumerable = Enum.GetValues(typeof(EInputChannelType))
                .Cast<EInputChannelType>().Where(c => GraphManager.CanCreateAdapterGraph(data.ChannelType, c));
            foreach (EInputChannelType eInputChannelType in enumerable) {
                InputChannelMetadata inputChannelMetadata = new InputChannelMetadata(data.ID, eInputChannelType, data.Name);
                bool attachable = l.CanAttachInputChannel(inputChannelMetadata, listener);
                if (attachable) {
                    return inputChannelMetadata;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlinks one channel from one listener. It returns true only if a callback was actually
        /// removed.
        /// </summary>
        public virtual bool removeInputFromListener(InputListenerMetadata listener, InputChannelMetadata data)
        {
            lock (registeredInputListeners)
            {
                // The callback is removed before the listener detaches. By the time feedback is
                // handed on, LinkedChannels no longer lists this listener for the channel.
                CallbackRegisterState state = deregisterChannelCallback(data.ID, listener);
                if ((state & CallbackRegisterState.DEREGISTERED) == CallbackRegisterState.DEREGISTERED)
                {
                    if (registeredInputListeners.ContainsKey(listener.ID.ListenerID))
                    {
                        IInputListener l = registeredInputListeners[listener.ID.ListenerID];
                        l.DetachInputChannel(data, listener);
                        // Runs only while the listener is still registered. For an unregistered
                        // listener just the callback entry goes away.
                        deregisterListenerFeedback(listener, data);
                    }
                }
                return ((state & CallbackRegisterState.DEREGISTERED) == CallbackRegisterState.DEREGISTERED);
            }
        }

        /// <summary>
        /// Iterates a snapshot from LinkedChannels, so removals inside the loop do not disturb the
        /// enumeration. Internally managed links are not in that snapshot and stay.
        /// </summary>
        protected void removeAllInputsFromAllListeners()
        {
            foreach (KeyValuePair<InputListenerMetadata, ReadOnlyCollection<InputChannelMetadata>> meta in LinkedChannels)
            {
                foreach (InputChannelMetadata channel in meta.Value)
                {
                    removeInputFromListener(meta.Key, channel);
                }
            }
        }

        /// <summary>
        /// Recreates each special layer listed in the tree. A SpecialLayer entry missing Type or
        /// Data stops loading with ItemLoadException.
        /// </summary>
        protected void loadSpecialLayersFromManagedTree(ManagedTreeItem item)
        {
            foreach (ManagedTreeItem ch in item.GetChildren("SpecialLayer"))
            {
                if (!ch.hasValue<ESpecialInputLayerType>("Type"))
                {
                    throw new ItemLoadException("Unable to find Type for SpecialLayer in InputLayerManager");
                }
                if (!ch.hasValue<object>("Data"))
                {
                    throw new ItemLoadException("Unable to find Data for SpecialLayer in InputLayerManager");
                }

                // getSpecialInputLayer creates and registers the layer if needed, which also
                // retries parked links.
                getSpecialInputLayer(ch.getValue<ESpecialInputLayerType>("Type"), ch.getValue<object>("Data"));
            }
        }

        /// <summary>
        /// Writes Type and Data for every registered layer that implements ISpecialInputLayer, so
        /// loadSpecialLayersFromManagedTree can recreate them.
        /// </summary>
        protected void saveSpecialLayersToManagedTree(ManagedTreeItem item)
        {
            lock (registeredInputLayers)
            {
                foreach (ISpecialInputLayer layer in registeredInputLayers.Values.OfType<ISpecialInputLayer>())
                {
                    ManagedTreeItem ch = new ManagedTreeItem("SpecialLayer");
                    ch.setValue("Type", layer.Type);
                    ch.setValue("Data", layer.Data);
                    item.AddChild(ch);
                }
            }
        }

        /// <summary>
        /// Reads each ChannelLink, rebuilds its listener chains and links those it can. Links that
        /// can't be made are parked in preloadedLinks under the channel ID. A missing ChannelID or
        /// layer ID throws ItemLoadException.
        /// </summary>
        protected void loadFromManagedTree(ManagedTreeItem item, int fileVersion)
        {
            foreach (ManagedTreeItem it in item.GetChildren("ChannelLink"))
            {
                if (!it.hasValue<string>("ChannelID"))
                {
                    throw new ItemLoadException("Unable to find ChannelID for ChannelLink in InputLayerManager");
                }
                InputID? layerId = null;

                // The parent layer ID is accepted either as an InputID or as a layer string plus
                // an InputLayerManagerName string.
                if (it.hasValue<InputID>("ParentLayerID"))
                {
                    layerId = it.getValue<InputID>("ParentLayerID");
                }
                else
                {
                    if (!it.hasValue<string>("ParentLayerID"))
                    {
                        throw new ItemLoadException("Unable to find ParentLayerID for ChannelLink in InputLayerManager");
                    }
                    if (!it.hasValue<string>("InputLayerManagerName"))
                    {
                        throw new ItemLoadException("Unable to find InputLayerManagerName for ChannelLink in InputLayerManager");
                    }
                    layerId = new InputID(it.getValue<string>("ParentLayerID"), it.getValue<string>("InputLayerManagerName"));
                }

                InputChannelID channelId = new InputChannelID(layerId.Value, it.getValue<string>("ChannelID"));
                // May be null if the layer isn't registered yet. The channel ID is still kept so
                // the link can be parked under it.
                InputChannelMetadata channel = getInputChannelByID(channelId);

                foreach (ManagedTreeItem child in it.GetChildren("Listener"))
                {
                    InputListenerMetadata loaded = loadFromManagedTree(child, null, fileVersion);
                    InputListenerMetadata realListener = getRealInputListener(loaded);
                    bool success = false;
                    if (channel != null && realListener != null) {
                        // A registered listener counts as handled even if linking failed, so a
                        // link it refuses is dropped rather than parked. Only links whose channel
                        // or listener is missing wait for a retry.
                        success = linkInputToListener(realListener, channel) || hasInputListenerRegistered(realListener.ID.ListenerID);
                    }
                    if (!success)
                    {
                        lock (preloadedLinks)
                        {
                            // load it later when the listener or layer is registered
                            if (!preloadedLinks.ContainsKey(channelId))
                            {
                                preloadedLinks[channelId] = new List<InputListenerMetadata>();
                            }
                            // The live metadata is parked when it was found. Otherwise the rebuilt
                            // chain is parked, which refreshPreloadedListeners later passes to
                            // linkInputToListener as is.
                            preloadedLinks[channelId].Add(realListener ?? loaded);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds one metadata chain from nested Listener entries, outermost first, giving each
        /// new node the previous one as parent. It returns the innermost node, whose Parent chain
        /// leads back to the root.
        /// </summary>
        private InputListenerMetadata loadFromManagedTree(ManagedTreeItem link, InputListenerMetadata parent, int fileVersion) {
            InputID? id = null ;
            if (link.hasValue<InputID>("ListenerID")) {
                id = link.getValue<InputID>("ListenerID");
            } else {
                if (!link.hasValue<string>("ListenerID"))
                {
                    throw new ItemLoadException("Unable to find ListenerID for Listener in InputLayerManager");
                }
                id = new InputID(link.getValue<string>("ListenerID"), SessionName);
            }
            if (!link.hasValue<string>("MetadataID"))
            {
                throw new ItemLoadException("Unable to find MetadataID for Listener in InputLayerManager");
            }

            // A plain string ListenerID was paired with SessionName above, so a null SessionName
            // yields an ID with a null manager part.
            InputListenerMetadata meta = new InputListenerMetadata(new InputListenerMetadataID(id.Value,link.getValue<string>("MetadataID")),parent);

            // Only the innermost entry carries fake ID data, matching saveToManagedTree, which
            // calls saveFakeID only for the node it starts from.
            if (link.GetChild("Listener") != null) {
                meta = loadFromManagedTree(link.GetChild("Listener"), meta, fileVersion);
            } else {
                loadFakeID(meta, link, fileVersion);
            }

            return meta;
        }

        /// <summary>
        /// Writes one ChannelLink per channel with callbacks, then one per parked channel. A
        /// channel can therefore appear twice, once for live links and once for parked ones, and
        /// loading handles both the same way.
        /// </summary>
        protected void saveToManagedTree(ManagedTreeItem item)
        {
            // The pending links are locked first, in the same order as retrying them does.
            lock (preloadedLinks)
            lock (registeredCallbacks)
            {
                // Internally managed callbacks are filtered out below, so only links made through
                // linkInputToListener are saved.
                foreach (ChannelCallbackListBag list in registeredCallbacks.Values)
                {
                    // always internalManaged == false
                    List<InputListenerMetadata> meta = list.Callbacks.Where(c => !c.InternalManaged).Select(c => c.Listener).ToList();
                    saveToManagedTree(item, list.ChannelID, meta);
                }
                lock (preloadedLinks)
                {
                    foreach (KeyValuePair<InputChannelID, List<InputListenerMetadata>> kvp in preloadedLinks)
                    {
                        saveToManagedTree(item, kvp.Key, kvp.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The layer ID is stored as an InputID, the form loadFromManagedTree checks first.
        /// </summary>
        private void saveToManagedTree(ManagedTreeItem item, InputChannelID id, IEnumerable<InputListenerMetadata> listeners)
        {
            ManagedTreeItem it = new ManagedTreeItem("ChannelLink");
            it.setValue("ChannelID", id.ChannelID);
            it.setValue("ParentLayerID", id.ParentLayer);

            foreach (InputListenerMetadata meta in listeners)
            {
                ManagedTreeItem child = saveToManagedTree(meta, null);
                it.AddChild(child);
            }

            item.AddChild(it);
        }

        /// <summary>
        /// Recurses from a node up to its root, wrapping each level around the previous one. The
        /// result is the root's entry with the leaf nested innermost, the order loadFromManagedTree
        /// reads back.
        /// </summary>
        private ManagedTreeItem saveToManagedTree(InputListenerMetadata meta, ManagedTreeItem child) {
            ManagedTreeItem link = new ManagedTreeItem("Listener");
            link.setValue("ListenerID", meta.ID.ListenerID);
            link.setValue("MetadataID", meta.ID.MetadataID);
            if (child != null) {
                link.AddChild(child);
            } else {
                saveFakeID(meta,link);
            }

            if (meta.Parent != null) {
                return saveToManagedTree(meta.Parent, link);
            }
            return link;
        }

        /// <summary>
        /// Retries every parked link whose channel now resolves, removing those that linked or
        /// whose listener is registered. Channels that are still unresolvable keep all their
        /// entries.
        /// </summary>
        protected void refreshPreloadedListeners()
        {
            lock (registeredInputLayers)
            lock (preloadedLinks)
            {
                if (preloadedLinks.Count > 0)
                {
                    List<InputChannelID> finished = new List<InputChannelID>();
                    foreach (KeyValuePair<InputChannelID, List<InputListenerMetadata>> kvp in preloadedLinks)
                    {
                        InputChannelMetadata channelData = getInputChannelByID(kvp.Key);

                        if (channelData != null)
                        {
                            // Walking backwards lets RemoveAt drop entries without shifting the
                            // ones not yet visited.
                            for (int i = kvp.Value.Count - 1; i >= 0; i--)
                            {
                                InputListenerMetadata metadata = kvp.Value[i];

                                // As on load, a registered listener that refuses the link clears
                                // the entry instead of keeping it for another retry.
                                if (linkInputToListener(metadata, channelData) || hasInputListenerRegistered(metadata.ID.ListenerID))
                                {
                                    kvp.Value.RemoveAt(i);
                                }
                            }

                            if (kvp.Value.Count == 0)
                            {
                                finished.Add(kvp.Key);
                            }
                        }
                    }
                    // Emptied channels are removed after the loop, because changing a dictionary
                    // while enumerating it throws.
                    foreach (InputChannelID channelId in finished)
                    {
                        preloadedLinks.Remove(channelId);
                    }
                }
            }
        }

        /// <summary>
        /// Treats any exception from the ListenerID getter as no ID. It logs a warning and returns
        /// false with a default ID, and the callers above then return quietly.
        /// </summary>
        protected bool TryGetListenerId(IInputListener listener, out InputID id)
        {
            try
            {
                id = listener.ListenerID;
            }
            catch (Exception e)
            {
                log.Warn("Could not get ListenerID {0}", e, e.Message);
                id = default(InputID);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the live channel whose metadata equals c, searching layers until one has it. It
        /// moves that channel into meta's feedback list and returns false if no layer has it.
        /// SingleOrDefault throws if one layer holds two such channels.
        /// </summary>
        protected virtual bool registerListenerFeedbackInternal(InputListenerMetadata meta, InputChannelMetadata c) {
            lock (_feedback) {
                lock (registeredInputLayers) {
                    IInputChannel channel = null;
                    foreach (IInputLayer inputLayer in registeredInputLayers.Values)
                    {
                        ReadOnlyCollection<IInputChannel> channels = inputLayer.Channels;
                        channel = channels.SingleOrDefault(d => object.Equals(d.Metadata,c));
                        if (channel != null)
                        {
                            break;
                        }
                    }
                    if (channel != null)
                    {
                        // Removing the channel from every other listener first keeps it in a
                        // single feedback list, so only the newest registrant's values reach it.
                        foreach (KeyValuePair<InputListenerMetadata, List<IInputChannel>> f in _feedback)
                        {
                            if (f.Value.Contains(channel))
                            {
                                f.Value.Remove(channel);
                            }
                        }
                        if (!_feedback.ContainsKey(meta)) {
                            _feedback[meta] = new List<IInputChannel>();
                        }
                        if (!_feedback[meta].Contains(channel))
                        {
                            _feedback[meta].Add(channel);
                        }
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Removes channels matching c from meta's feedback list, then hands the channel to the
        /// first listener LinkedChannels still shows linked to c. It returns true whenever meta had
        /// a feedback entry.
        /// </summary>
        protected virtual bool deregisterListenerFeedbackInternal(InputListenerMetadata meta, InputChannelMetadata c) {
            lock (_feedback)
            {
                if (_feedback.ContainsKey(meta))
                {
                    if (_feedback[meta].Any(d => object.Equals(d.Metadata,c)))
                    {
                        _feedback[meta].Where(d => object.Equals(d.Metadata,c)).ToList().ForEach(d => _feedback[meta].Remove(d));
                        // registerListenerFeedback is the subclass entry point, so the handover
                        // goes through the same path as any other feedback registration.
                        foreach (KeyValuePair<InputListenerMetadata, ReadOnlyCollection<InputChannelMetadata>> entry in LinkedChannels) {
                            if (entry.Value.Contains(c)) {
                                registerListenerFeedback(entry.Key, c);
                                return true;
                            }
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Pushes a value to every channel in meta's feedback list that has a feedback callback. It
        /// returns true if meta has an entry at all, even an empty one.
        /// </summary>
        protected virtual bool sendFeedbackInternal(InputListenerMetadata meta, object newValue)
        {
            lock (_feedback)
            {
                if (_feedback.ContainsKey(meta))
                {
                    List<IInputChannel> channels = _feedback[meta];
                    foreach (IInputChannel channel in channels)
                    {
                        if (channel != null && channel.FeedbackCB != null)
                        {
                            channel.FeedbackCB(channel.ID, newValue);
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        #region callback structures

        // this class ensures that no equal consecutive data objects are sent to the callback,
        // there is some redundant code in here, to save time while checking equality with a primitive
        private class ChannelCallbackBag
        {
            /// <summary>
            /// The listener's value callback. Invoke calls it with the channel ID and the converted
            /// value.
            /// </summary>
            private readonly InputLayerChangedCallback CB;

            public LumosLIB.Kernel.FilterGraph.Graph.IGraph UsingGraph { get; set; }

            public string InputPortID { get; set; }

            public string OutputPortID { get; set; }

            public readonly InputListenerMetadata Listener;

            public readonly bool InternalManaged;

            /// <summary>
            /// Last value sent per channel ID. Invoke compares against it so unchanged values are
            /// not sent again.
            /// </summary>
            private Dictionary<InputChannelID,Object> _lastValues = new Dictionary<InputChannelID,object>();

            public ChannelCallbackBag(InputLayerChangedCallback cb, InputListenerMetadata listener, bool internalManaged)
            {
                CB = cb;
                Listener = listener;
                InternalManaged = internalManaged;
            }

            /// <summary>
            /// Runs the value through the graph when one is set with both port IDs, then calls the
            /// listener unless the result equals the last value sent. The last value is recorded
            /// only after the callback returns, so if the callback throws, the same value is sent
            /// again next time.
            /// </summary>
            public void Invoke(Object value, InputChannelID id)
            {
                object valueToSend;

                // Without both port IDs the graph is ignored and the raw value passes through
                // unchanged.
                if(UsingGraph != null && !string.IsNullOrEmpty(InputPortID) && !string.IsNullOrEmpty(OutputPortID))
                {
                    UsingGraph.setInput(InputPortID, value);
                    UsingGraph.process(GraphProcessContext.EMPTY);
                    valueToSend = UsingGraph.getOutput(OutputPortID);
                }
                else
                {
                    valueToSend = value;
                }

                // The first value for an ID is always sent, since nothing has been recorded to
                // compare against yet.
                if (_lastValues.ContainsKey(id))
                {
                    Object old = _lastValues[id];
                    if (object.Equals(valueToSend, old))
                    {
                        return;
                    }
                    // Arrays are compared element by element because object.Equals only matches
                    // the same array instance. For example, {1.0, 2.0} following an earlier {1.0,
                    // 2.0} is suppressed.
                    if (valueToSend is double[] && old is double[])
                    {
                        double[] dataNew = (double[])valueToSend;
                        double[] dataOld = (double[])old;

                        if (dataNew.SequenceEqual(dataOld))
                        {
                            return;
                        }
                    }
                }
                
                // The callback runs while registeredCallbacks and the list's lock are held, as
                // taken by sendInfoToCallback and ChannelCallbackListBag.Invoke.
                CB(id, valueToSend);
                _lastValues[id] = valueToSend;
            }

            /// <summary>
            /// Equality and the hash code use only Listener, so two bags for the same listener
            /// count as equal whatever their callback or graph.
            /// </summary>
            public override bool Equals(object obj)
            {
                return (obj is ChannelCallbackBag && ((ChannelCallbackBag)obj).Listener.Equals(Listener));
            }

            public override int GetHashCode()
            {
                return Listener.GetHashCode();
            }
        }

        /// <summary>
        /// The callbacks of one channel, at most one per listener, since AddCallback refuses a
        /// listener that already has one.
        /// </summary>
        private class ChannelCallbackListBag
        {
            public readonly InputChannelID ChannelID;
            private readonly List<ChannelCallbackBag> callbacks = new List<ChannelCallbackBag>();

            public ChannelCallbackListBag(InputChannelID channelId)
            {
                ChannelID = channelId;
            }

            public int CallbackCount
            {
                get { return callbacks.Count; }
            }

            /// <summary>
            /// Returns false without storing anything when the listener is already present. The
            /// existing callback and graph are kept.
            /// </summary>
            public bool AddCallback(InputLayerChangedCallback cb, InputListenerMetadata listener, bool internalManaged)
            {
                lock (callbacks)
                {
                    if (GetCallback(listener) != null)
                    {
                        return false;
                    }
                    callbacks.Add(new ChannelCallbackBag(cb, listener, internalManaged));
                    return true;
                }
            }

            /// <summary>
            /// Removes the first match found scanning from the end. AddCallback allows only one per
            /// listener, so that match is that listener's bag.
            /// </summary>
            public bool RemoveCallback(InputListenerMetadata listener)
            {
                lock (callbacks)
                {
                    for (int i = callbacks.Count - 1; i >= 0; i--)
                    {
                        if (callbacks[i].Listener.Equals(listener))
                        {
                            callbacks.RemoveAt(i);
                            return true;
                        }
                    }
                    return false;
                }
            }

            /// <summary>
            /// Calls every bag in list order under the list lock. A bag that throws stops the
            /// remaining bags from getting this value.
            /// </summary>
            public void Invoke(Object newValue)
            {
                lock (callbacks)
                {
                    foreach (ChannelCallbackBag cb in callbacks)
                    {
                        cb.Invoke(newValue, ChannelID);
                    }
                }
            }

            /// <summary>
            /// A read-only wrapper over the live list rather than a copy. The callers above
            /// enumerate it while holding the registeredCallbacks lock.
            /// </summary>
            public ReadOnlyCollection<ChannelCallbackBag> Callbacks
            {
                get { return callbacks.AsReadOnly(); }
            }

            /// <summary>
            /// Looks up by listener equality. It returns null when the listener has no callback for
            /// this channel.
            /// </summary>
            public ChannelCallbackBag GetCallback(InputListenerMetadata listener)
            {
                lock (callbacks)
                {
                    return callbacks.FirstOrDefault(c => c.Listener.Equals(listener));
                }
            }
        }

        /// <summary>
        /// Learn state for one channel: the start value recorded on its first report, the latest
        /// numeric value, and whether the learn callback last said it can be linked.
        /// </summary>
        protected class ChannelLearnBag
        {
            public readonly InputChannelMetadata Channel;

            public readonly double StartValue;

            public double ActualValue;

            public bool CanLink;

            public ChannelLearnBag(InputChannelMetadata channel, double start)
            {
                this.Channel = channel;
                this.StartValue = start;
            }

            /// <summary>
            /// RANGE movement is scaled by 100. A start of 0.2 and a current value of 0.45 give 25.
            /// Other types give the plain distance from the start, so a JOG channel at 3 gives 3.
            /// </summary>
            public double Change 
            {
                get
                {
                    if (Channel.ChannelType == EInputChannelType.RANGE)
                    {
                        return Math.Abs(StartValue - ActualValue)*100.0; // convert to percent
                    }
                    return Math.Abs(StartValue - ActualValue);
                }
            }
        }
        #endregion
    }
}
