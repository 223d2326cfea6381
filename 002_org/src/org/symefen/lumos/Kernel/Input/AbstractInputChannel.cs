/*
 * Base for input channels. It holds a channel's value and display name, builds the channel ID from
 * the parent layer's ID plus its own string ID, and creates metadata on demand. Setting
 * ChannelValue raises Changed while AutofireChangedEvent is on, which it is by default; exceptions
 * from Changed handlers are logged and do not propagate. Setting Name to a different string raises
 * MetadataChanged. Subclasses supply ChannelType and may override the value, name, metadata and
 * feedback members.
 */
using System;
using LumosLIB.Kernel.Log;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Input
{
    public abstract class AbstractInputChannel : IInputChannel
    {
        private readonly static ILumosLog log = LumosLogger.getInstance(typeof(AbstractInputChannel));

        protected abstract EInputChannelType ChannelType { get; }

        public event InputChannelEvent Changed;
        public event InputChannelChangedEvent MetadataChanged;

        private InputChannelMetadata _metadata;
        /// <summary>
        /// Parent metadata as given at construction; it goes into every Metadata object this
        /// channel builds.
        /// </summary>
        private readonly InputChannelMetadata _parentChannel;
        private readonly IInputLayer _parentLayer;

        private readonly string _id;

        private object channelValue;

        private string _name;

        /// <summary>
        /// Erzeugt ein neuen InputChannel
        /// </summary>
        /// <param name="id">Die ID</param>
        /// <param name="parentLayer">Der ParentLayer zu diesem Channel</param>
        protected AbstractInputChannel(String id, IInputLayer parentLayer) : this(id, parentLayer, null)
        {

        }

        /// <summary>
        /// Erzeugt ein neuen InputChannel
        /// </summary>
        /// <param name="id">Die ID</param>
        /// <param name="parentLayer">Der ParentLayer zu diesem Channel</param>
        /// <param name="parentChannel">Der ParentChannel</param>
        protected AbstractInputChannel(String id, IInputLayer parentLayer, InputChannelMetadata parentChannel)
        {
            _parentLayer = parentLayer;
            _parentChannel = parentChannel;

            _id = id;
            // Set here so that assignments to ChannelValue notify listeners unless a subclass
            // turns this off.
            AutofireChangedEvent = true;
        }

        public InputChannelID ID
        {
            get
            {
                // A new ID is built on each read, so _parentLayer must be non-null by then.
                // InputChannelID also throws if _id is null or empty.
                return new InputChannelID(_parentLayer.ID, _id);
            }
        }

        public IInputLayer ParentLayer
        {
            get
            {
                return _parentLayer;
            }
        }

        public InputChannelMetadata ParentChannel
        {
            get
            {
                // Reads through Metadata, so a subclass that overrides Metadata also changes what
                // this returns.
                return this.Metadata.Parent;
            }
        }

        protected bool AutofireChangedEvent { get; set; }

        public virtual Object ChannelValue
        {
            get
            {
                return this.channelValue;
            }
            set
            {
                // The value is stored and Changed fires even if the value equals the old one;
                // RangeInputChannel.SetValue skips equal values itself before assigning.
                this.channelValue = value;

                if (this.AutofireChangedEvent)
                {
                    this.OnChanged();
                }
            }
        }

        public virtual string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // Equal names return early, so MetadataChanged fires only on a real change; two
                // nulls count as equal.
                if (String.Equals(_name, value))
                {
                    return;
                }
                _name = value;
                OnMetadataChanged();
            }
        }

        public virtual InputChannelMetadata Metadata
        {
            get
            {
                // A new object on each read, carrying the current Name and the parent from the
                // constructor, so children added to a returned object are not kept by the channel.
                return new InputChannelMetadata(ID, ChannelType, Name, _parentChannel);
            }
        }

        public virtual InputLayerChangedCallback FeedbackCB { get; set; }

        protected virtual void OnChanged()
        {
            try
            {
                if (Changed != null)
                {
                    // Handlers receive the current ChannelValue, that is, the value just assigned
                    // by the setter.
                    this.Changed(this, this.ChannelValue);
                }
            }
            catch (Exception ex)
            {
                // An exception from one handler stops the handlers after it in the invocation
                // list, but it is only logged, so the ChannelValue setter never throws because of
                // a listener.
                log.Error("Error when invoking OnChanged: {0}", ex, ex.Message);
            }
        }

        protected virtual void OnMetadataChanged()
        {
            // Unlike OnChanged, this method lets handler exceptions reach the caller, for example
            // the Name setter.
            if (MetadataChanged != null)
            {
                MetadataChanged(this, EventArgs.Empty);
            }
        }
    }
}
