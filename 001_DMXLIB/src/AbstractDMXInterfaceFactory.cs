/*
 * Base for factories that list known interface metadata and create interface objects from it.
 * Subclasses fill the protected Metadata list and implement CreateInterfaceInternal.
 * CreateInterface subscribes to each new interface's Disposing event, so OnInterfaceDisposing runs
 * when that interface is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DMXLIB
{
    public abstract class AbstractDMXInterfaceFactory : IDMXInterfaceFactory
    {
        #region Fields
        /// <summary>
        /// Filled by subclasses; Interfaces hands out copies of it.
        /// </summary>
        protected readonly List<DMXInterfaceMetadata> Metadata = new List<DMXInterfaceMetadata>();
        #endregion
        protected AbstractDMXInterfaceFactory()
        {
        }
        #region Properties
        /// <summary>
        /// Returns a new list on each read, so callers cannot change the factory's own list;
        /// returns an empty sequence when nothing is known.
        /// </summary>
        public virtual IEnumerable<DMXInterfaceMetadata> Interfaces
        {
            get { 
                if (Metadata.Count > 0)
                {
                    List<DMXInterfaceMetadata> metadata = new List<DMXInterfaceMetadata>();
                    metadata.AddRange(Metadata);
                    return metadata;
                }
                return Enumerable.Empty<DMXInterfaceMetadata>();
            }
        }

        public virtual IEnumerable<DMXInterfaceMetadata> SupportedInterfaces
        {
            get { return Enumerable.Empty<DMXInterfaceMetadata>(); }
        }

        public abstract string VendorID { get; }
        #endregion
        #region Methods
        public virtual void initialize()
        {
            //Ignore
        }

        /// <summary>
        /// A null result from the subclass is passed back unchanged and nothing is subscribed.
        /// </summary>
        public IDMXInterface CreateInterface(DMXInterfaceMetadata meta)
        {
            IDMXInterface retVal = CreateInterfaceInternal(meta);
            if (retVal != null)
            {
                retVal.Disposing += interface_Disposing;
            }

            return retVal;
        }
        protected abstract IDMXInterface CreateInterfaceInternal(DMXInterfaceMetadata meta);

        /// <summary>
        /// Called when a interface object is disposed. This usually happens when the interface is not more used.
        /// </summary>
        /// <param name="sender">The interface</param>
        protected virtual void OnInterfaceDisposing(IDMXInterface sender)
        {
            //Ignore
        }

        /// <summary>
        /// Senders that are not IDMXInterface are ignored.
        /// </summary>
        private void interface_Disposing(object sender, EventArgs e)
        {
            IDMXInterface disposing = sender as IDMXInterface;

            if (disposing != null)
            {
                OnInterfaceDisposing(disposing);
            }
        }

        public virtual void Dispose()
        {
            //Ignore
        }
        #endregion
    }
}
