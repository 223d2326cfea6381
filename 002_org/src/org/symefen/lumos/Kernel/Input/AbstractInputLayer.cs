/*
 * Keeps a layer's registered input channels and a tree of channel metadata in step, and passes
 * channel events on as layer events. Adding a channel registers it by ID and subscribes to its
 * events. It also places its metadata at the root or under a given folder node, and removing it
 * undoes each of these steps. The tree is the root list `_channelMetas` plus each node's `Childs`,
 * and lookups search it recursively. When a channel reports new metadata, the node with the same
 * ID is replaced in its position in the tree and keeps the old node's children. Two locks guard
 * the state, `channels` for membership and `_channelMetas` for the tree, and `Metadata` takes them
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using org.symefen.lumos.Kernel.Exceptions;

namespace org.symefen.lumos.Kernel.Input
{
    /// <summary>
    /// Basisklasse für InputLayer.
    /// </summary>
    public abstract class AbstractInputLayer : IInputLayer
    {
        /// <summary>
        /// Used only to report exceptions thrown by subscribers of `Changed`.
        /// </summary>
        private static readonly LumosLIB.Kernel.Log.ILumosLog log = LumosLIB.Kernel.Log.LumosLogger.getInstance(typeof(AbstractInputLayer));

        private readonly InputID _id;
        private string _name;
        /// <summary>
        /// Registered channels; the list instance is also the lock object for membership checks and
        /// changes.
        /// </summary>
        private readonly List<IInputChannel> channels = new List<IInputChannel>();
        /// <summary>
        /// Root nodes of the metadata tree; deeper nodes hang off their parent's `Childs`. The list
        /// is also the lock object for tree changes.
        /// </summary>
        private readonly List<InputChannelMetadata> _channelMetas = new List<InputChannelMetadata>();

        public event InputChannelEvent Changed;
        /// <summary>
        /// Raised on every structural change, on `Name` changes and on channel metadata updates,
        /// often more than once per operation: `AddInputChannel` raises it through
        /// `AddInputChannelMetadata` and then again itself.
        /// </summary>
        public event InputLayerChangedEvent MetadataChanged;

        public event InputLayerEvent ChannelAdded;
        public event InputLayerEvent ChannelRemoved;

        protected AbstractInputLayer(InputID id)
        {
            this._id = id;
        }

        /// <summary>
        /// Layer in dem Leer Konstruktr anlegen und dann ID und Name setzen.
        /// </summary>
        /// <param name="id">InputID</param>
        /// <param name="name">Lauf mensch les.ber Name</param>
        protected AbstractInputLayer(InputID id, string name) : this(id)
        {
            this._name = name;
        }

        /// <summary>
        /// Compares by ID, not by reference, so a different instance carrying a registered ID
        /// counts as present. The lock is reentrant, so calling this inside
        /// `AddInputChannel`/`RemoveInputChannel` does not block.
        /// </summary>
        protected bool HasInputChannel(IInputChannel channel)
        {
            lock (channels)
            {
                return channels.Any(c => c.ID.Equals(channel.ID));
            }
        }

        protected virtual void AddInputChannel(IInputChannel channel)
        {
            AddInputChannel(channel, null);
        }

        /// <summary>
        /// A duplicate ID throws `AlreadyRegisteredException` before anything changes.
        /// `ChannelAdded` and `MetadataChanged` are raised while the `channels` lock is still held,
        /// so their handlers run under it.
        /// </summary>
        protected virtual void AddInputChannel(IInputChannel channel, InputChannelMetadata parent)
        {
            lock (channels)
            {
                if (HasInputChannel(channel))
                    throw new AlreadyRegisteredException("A Channel with the same ID is already registered: " + channel.ID);

                channels.Add(channel);

                channel.Changed += Channel_Changed;
                channel.MetadataChanged += Channel_MetadataChanged;

                // Resolves to the private overload, which skips metadata whose ID already sits at
                // that level, so folder or channel nodes a subclass created beforehand are kept.
                AddInputChannelMetadata(channel, parent);
                OnChannelAdded(channel);
                OnMetadataChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Throws `NotRegisteredException` if no channel has this ID. The metadata is dropped and
        /// the handlers unsubscribed before the list removal, so the channel raises no more layer
        /// events.
        /// </summary>
        protected virtual void RemoveInputChannel(IInputChannel channel)
        {
            lock (channels)
            {
                if (!HasInputChannel(channel))
                    throw new NotRegisteredException("A Channel with the ID is not registered!");

                RemoveInputChannelMetadata(channel.ID);

                channel.Changed -= Channel_Changed;
                channel.MetadataChanged -= Channel_MetadataChanged;

                channels.Remove(channel);
                OnChannelRemoved(channel);
                OnMetadataChanged(EventArgs.Empty);
            }
        }

        protected virtual void AddInputChannelMetadata(InputChannelMetadata channel)
        {
            AddInputChannelMetadata(channel, null);
        }

        /// <summary>
        /// A null `parent` puts the node at the root, otherwise it becomes a child of `parent`.
        /// Unlike the private overload, there is no duplicate check. `MetadataChanged` is raised
        /// after the lock is released.
        /// </summary>
        protected virtual void AddInputChannelMetadata(InputChannelMetadata channel, InputChannelMetadata parent)
        {
            lock (_channelMetas)
            {
                if (parent == null)
                    _channelMetas.Add(channel);
                else
                    parent.AddChild(channel);
            }
            OnMetadataChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Inserts `channel.Metadata` at the root or under `parent`, unless a node with the same ID
        /// already exists there.
        /// </summary>
        private void AddInputChannelMetadata(IInputChannel channel, InputChannelMetadata parent)
        {
            lock (_channelMetas)
            {
                // Metadata the layer already offers for this channel is kept, not added twice.
                if ((parent == null ? (IEnumerable<InputChannelMetadata>)_channelMetas : parent.Childs).Any(c => c.ID.Equals(channel.ID))) { }
                else if (parent == null)
                    _channelMetas.Add(channel.Metadata);
                else
                    parent.AddChild(channel.Metadata);
            }
            OnMetadataChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Only nested nodes can move; a root node throws `ArgumentException`. The node is detached
        /// from its old parent, repointed, then attached to `newTarget`, and its own children move
        /// with it.
        /// </summary>
        protected virtual void MoveInputChannelMetadata(InputChannelMetadata channel, InputChannelMetadata newTarget)
        {
            if (channel.Parent == null)
                throw new ArgumentException("Can't move a channel that has no parent!");
            channel.Parent.RemoveChild(channel.ID);
            channel.SetNewParent(newTarget);
            newTarget.AddChild(channel);
            OnMetadataChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Removes the node both from whichever parent holds it and from the root list, so it works
        /// for nested and root nodes alike; the node's subtree leaves with it.
        /// </summary>
        protected virtual void RemoveInputChannelMetadata(InputChannelID id)
        {
            lock (_channelMetas)
            {
                InputChannelMetadata parent = FindParent(id);
                if (parent != null)
                    parent.RemoveChild(id);

                _channelMetas.RemoveAll(c => c.ID.Equals(id));
            }
            OnMetadataChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Searches each root subtree depth first and returns the first node whose direct children
        /// include `id`. It returns null when `id` is a root node or absent.
        /// </summary>
        private InputChannelMetadata FindParent(InputChannelID id)
        {
            lock (_channelMetas)
            {
                foreach (InputChannelMetadata metaDataChannel in _channelMetas)
                {
                    InputChannelMetadata parent = FindParent(metaDataChannel, id);
                    if (parent != null)
                        return parent;
                }
            }
            return null;
        }

        private InputChannelMetadata FindParent(InputChannelMetadata metadata, InputChannelID id)
        {
            // Nodes flagged `IsInputChannel` are treated as leaves and not searched further.
            if (metadata.IsInputChannel)
                return null;
            if (metadata.Childs.Any(c => c.ID.Equals(id)))
                return metadata;
            foreach (InputChannelMetadata child in metadata.Childs)
            {
                InputChannelMetadata neu = FindParent(child, id);
                if (neu != null)
                    return neu;
            }
            return null;
        }

        public InputID ID
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnMetadataChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// `AsReadOnly` wraps the live list rather than copying it, so later adds and removes show
        /// through.
        /// </summary>
        public ReadOnlyCollection<IInputChannel> Channels
        {
            get
            {
                lock (channels)
                    return channels.AsReadOnly();
            }
        }

        /// <summary>
        /// Builds a detached snapshot: `InputLayerMetadata` copies both sequences into new lists.
        /// The nested `Channels` getter takes the `channels` lock again, which is reentrant.
        /// </summary>
        public InputLayerMetadata Metadata
        {
            get
            {
                lock (channels)
                lock (_channelMetas)
                    return new InputLayerMetadata(ID,
                        ChannelMetadata,
                        from c in Channels select c.Metadata,
                        Name);
            }
        }

        public ReadOnlyCollection<InputChannelMetadata> ChannelMetadata
        {
            get
            {
                lock (_channelMetas)
                    return _channelMetas.AsReadOnly();
            }
        }

        /// <summary>
        /// Depth-first search over every root subtree that, unlike `FindParent`, also matches root
        /// nodes themselves; returns null if no node has `id`.
        /// </summary>
        public InputChannelMetadata GetMetadata(InputChannelID id)
        {
            lock (_channelMetas)
            {
                foreach (InputChannelMetadata metadata in ChannelMetadata)
                {
                    InputChannelMetadata found = getMetadata(id, metadata);
                    if (found != null)
                        return found;
                }
            }

            return null;
        }

        private InputChannelMetadata getMetadata(InputChannelID id, InputChannelMetadata parent)
        {
            if (Object.Equals(id, parent.ID))
                return parent;
            foreach (InputChannelMetadata metadata in parent.Childs)
            {
                InputChannelMetadata found = getMetadata(id, metadata);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Asks the subclass for a channel and registers it at the root only if its ID is not yet
        /// registered. The channel is returned either way; a null result is passed through
        /// unregistered.
        /// </summary>
        public IInputChannel RequestChannel(InputChannelMetadata channel)
        {
            IInputChannel requested = RequestChannelInternal(channel);
            if (requested != null && !HasInputChannel(requested))
                AddInputChannel(requested);

            return requested;
        }

        /// <summary>
        /// The default creates nothing, so layers that do not override this never add channels on
        /// request.
        /// </summary>
        protected virtual IInputChannel RequestChannelInternal(InputChannelMetadata channel)
        {
            return null;
        }

        /// <summary>
        /// Subscriber exceptions are logged and swallowed, so a failing handler never propagates
        /// back into the channel that raised the value.
        /// </summary>
        private void Channel_Changed(IInputChannel sender, object newValue)
        {
            try
            {
                if (Changed != null)
                    Changed(sender, newValue);
            }
            catch (Exception e)
            {
                log.Error("Error when invoking OnChanged: {0}", e, e.Message);
            }
        }

        // Update the Metadata for the channel
        private void UpdateChannelMetadata(InputChannelMetadata metadata)
        {
            // A root match is removed and the new node appended via `List.Add`, so it moves to the
            // end of the root list. A nested match is swapped inside its parent's `Childs`. If the
            // ID is nowhere in the tree, the update is dropped.
            lock (_channelMetas)
            {
                // If it is a root channel replace it
                InputChannelMetadata channel = _channelMetas.FirstOrDefault(c => c.ID.Equals(metadata.ID));

                if (channel != null)
                {
                    _channelMetas.Remove(channel);

                    // Copy over child info
                    metadata.AddChildren(channel.Childs);

                    _channelMetas.Add(metadata);
                }
                else
                {
                    InputChannelMetadata oldParent = FindParent(metadata.ID);

                    if (oldParent != null)
                    {
                        // `FindParent` guarantees at least one match; `Single` throws if the
                        // folder holds this ID more than once.
                        InputChannelMetadata oldMeta = oldParent.Childs.Single(c => c.ID.Equals(metadata.ID));
                        oldParent.RemoveChild(metadata.ID);
                        metadata.AddChildren(oldMeta.Childs);

                        oldParent.AddChild(metadata);
                    }
                }
            }
        }

        protected virtual void OnChannelAdded(Object value)
        {
            if (ChannelAdded != null)
                ChannelAdded(this, value);
        }

        protected virtual void OnChannelRemoved(Object value)
        {
            if (ChannelRemoved != null)
                ChannelRemoved(this, value);
        }

        protected virtual void OnMetadataChanged(EventArgs args)
        {
            if (MetadataChanged != null)
                MetadataChanged(this, args);
        }

        /// <summary>
        /// Runs for each registered channel's `MetadataChanged`: it first replaces the tree node,
        /// then raises the layer's own event.
        /// </summary>
        private void Channel_MetadataChanged(IInputChannel sender, EventArgs args)
        {
            UpdateChannelMetadata(sender.Metadata);
            OnMetadataChanged(EventArgs.Empty);
        }
    }
}
