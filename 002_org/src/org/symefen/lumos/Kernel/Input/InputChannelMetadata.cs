using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Tools;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.Input
{
	/// <summary>
	/// Beschreibt einen InputChannel
	/// </summary>
	[Serializable]
	public sealed class InputChannelMetadata
	{
		/// <summary>
		/// Die InputID des Channels
		/// </summary>
		public readonly InputChannelID ID;

		/// <summary>
		/// Der Parent des Channels wenn existent
		/// </summary>
		public InputChannelMetadata Parent {
			get;
			private set;
		}

		/// <summary>
		/// Die Kinder des Channels wenn existent
		/// </summary>
		public ReadOnlyCollection<InputChannelMetadata> Childs {
			// Returns a copy taken under the lock, so callers can enumerate it while other threads
			// add or remove children.
			get {
                lock (_childs)
                {
                    return _childs.ToList().AsReadOnly();
                }
			}
		}

		/// <summary>
		/// Beschreibt den Typ des Channels
		/// </summary>
		public readonly EInputChannelType ChannelType;

        /// <summary>
        /// Stays true for every constructor except the one without a channel type, which makes a
        /// RAW entry and clears it.
        /// </summary>
        public readonly bool IsInputChannel = true;

        private string _name;
		/// <summary>
		/// FÃ¼gt dem Channel einen Kind-Channel hinzu
		/// </summary>
		/// <param name="child">Der Kind-Channel</param>
		/// <exception cref="ArgumentNullException">Uebergib den child==null</exception>
		public void AddChild(InputChannelMetadata child ) {
			// Only the reference is checked. The child's Parent is not set here, so call
			// SetNewParent on it separately. Duplicates are added again.
			if( child == null ) {
				throw new ArgumentNullException();
			}
            lock( _childs ) {
                _childs.Add(child);
            }
		}

		/// <summary>
		/// FÃ¼gt dem Channel mehrere Kind-Channel hinzu
		/// </summary>
		/// <param name="children">Die zu hinzufÃ¼genden Channel</param>
		/// <exception cref="ArgumentNullException">Uebergib den child==null</exception>
		public void AddChildren(IEnumerable<InputChannelMetadata> children) {
		    if (children == null)
		    {
			    throw new ArgumentNullException();
		    }
		    lock (_childs)
		    {
		        _childs.AddRange(children);
		    }
		}

		/// <summary>
		/// LÃ¶scht einen Kind-Channel von dem Channel
		/// </summary>
		/// <param name="child">Die ID des Channels, welcher die Sub-ID beeinhaltet</param>
        public void RemoveChild(InputChannelID child)
        {
            lock (_childs)
            {
                // Removes every child with that ID, matched through InputChannelID equality. An
                // unknown ID leaves the list unchanged.
                _childs.RemoveAll(c => c.ID.Equals(child));
            }
		}

		/// <summary>
		/// Setzt einen neuen Parent-Channel
		/// </summary>
		/// <param name="parent">Der neue Parent</param>
		public void SetNewParent(InputChannelMetadata parent) {
		    Parent = parent;
		}

        public string Name
        {
            get
            {
                // Null and empty names both fall back to the placeholder, so Name never returns
                // null or empty.
                if (!string.IsNullOrEmpty(_name))
                {
                    return _name;
                }
                return "NoNameChannel";
            }
            set { _name = value; }
        }

        /// <summary>
        /// Initialisiert ein neues Channel-Metadata-Objekt
        /// </summary>
        /// <param name="id">Die ID des Channels</param>
        /// <param name="type">Der Typ des Channels</param>
        /// <param name="name">Der Anzeigename des Channels</param>
        /// <param name="parent">Der Parent Channel</param>
        public InputChannelMetadata(InputChannelID id, EInputChannelType type, string name, InputChannelMetadata parent)
        {
            ID = id;
            ChannelType = type;
            Parent = parent;
            _name = name;
        }

        /// <summary>
		/// Initialisiert ein neues Channel-Metadata-Objekt
		/// </summary>
        /// <param name="id">Die ID des Channels</param>
		/// <param name="type">Der Typ des Channels</param>
        /// <param name="name">Der Anzeigename des Channels</param>
        public InputChannelMetadata(InputChannelID id, EInputChannelType type, string name) : this(id, type, name, null)
		{

		}

        /// <summary>
        /// Initialisiert ein neues Channel-Metadata-Objekt
        /// </summary>
        /// <param name="id">Die ID des Channels</param>
        /// <param name="name">Der Anzeigename des Channels</param>
        /// <param name="parent">Der Parent-Channel</param>
        public InputChannelMetadata(InputChannelID id, string name, InputChannelMetadata parent) : this(id, EInputChannelType.RAW, name, parent)
        {
            // The readonly field may still be assigned here because this runs inside a
            // constructor, after the chained one.
            IsInputChannel = false;
        }

        /// <summary>
        /// Initialisiert ein neues Channel-Metadata-Objekt ohne Parent
        /// </summary>
        public InputChannelMetadata(InputChannelID id, string name) : this(id, name, (InputChannelMetadata)null)
        {
        }

        /// <summary>
        /// Field initializers run before any constructor body, so the list exists even though it is
        /// declared below the constructors.
        /// </summary>
        private readonly List<InputChannelMetadata> _childs = new List<InputChannelMetadata>();

        #region Object overrides

        public override string ToString()
        {
            return "ICM: " + Name;
        }

        public override bool Equals(object obj)
        {
            // Only the ID counts. Name, type, parent and children are ignored.
            if (obj is InputChannelMetadata)
            {
                InputChannelMetadata meta = (InputChannelMetadata)obj;
                return Equals(ID, meta.ID);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes ChannelID alone. Equal IDs always share a ChannelID, so this agrees with
            // Equals.
            return ID.ChannelID.GetHashCode();
        }

        #endregion
    }
}
