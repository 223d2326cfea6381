using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Resource {
    /// <summary>
    /// metadata about a LumosResource.<br />
    /// a resource is uniquely identified by the name and type
    /// </summary>
    [Serializable]
    public class LumosResourceMetadata {

        /// <summary>
        /// whitespace-only names are rejected here, while ManagedTreeItem rejects only null or
        /// empty names
        /// </summary>
        public LumosResourceMetadata(string name, ELumosResourceType type) {
            if (string.IsNullOrWhiteSpace(name)) throw new ArgumentException("Name can't be null or whitespace!");

            Name = name;
            Type = type;
        }

        /// <summary>
        /// name of the resource
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// type of the resource
        /// </summary>
        public readonly ELumosResourceType Type;

        /// <summary>
        /// determines if the resource was imported from a user selected file instead of the embedded .dmxcp
        /// </summary>
        public bool UserImported { get; set; }
        /// <summary>
        /// optional date of the last change of the resource
        /// </summary>
        public DateTime? ChangeDate { get; set; }
        /// <summary>
        /// optional value of the file size
        /// </summary>
        public long? FileSize { get; set; }

        /// <summary>
        /// gets the fully qualified name of the file
        /// </summary>
        public string FQN { get { return @"/LumosResource/" + Type + @"/" + Name; } }

        /// <inheritdoc />
        public override bool Equals(object obj) {
            // subclasses compare equal to base metadata with the same name and type, so a resource
            // and its metadata are interchangeable as keys
            if (obj is LumosResourceMetadata) {
                var o = (LumosResourceMetadata)obj;
                return Equals(o.Name, Name) && o.Type == Type;
            }

            return false;
        }

        /// <inheritdoc />
        public override int GetHashCode() {
            // the hash uses only name and type, matching Equals; name is never null after
            // construction
            return Name.GetHashCode() + 17 * Type.GetHashCode();
        }

        /// <inheritdoc />
        public override string ToString() {
            return "LRM: " + Name;
        }
    }

    /// <summary>
    /// basic data class for any resource<br/>
    /// implements <see cref="LumosResourceMetadata"/>
    /// </summary>
    [Serializable]
    public class LumosResource : LumosResourceMetadata {
        /// <summary>
        /// creates a new instance based on the raw file data
        /// </summary>
        /// <param name="name">the name of the LumosResource</param>
        /// <param name="rawData">the raw file data</param>
        public LumosResource(string name, byte[] rawData)
            : base(name, ELumosResourceType.RAW) {
            RawData = rawData;
            ManagedData = null;
        }

        /// <summary>
        /// creates a new instance based on a structured data tree
        /// </summary>
        /// <param name="name">the name of the LumosResource</param>
        /// <param name="item">the root node of the structured data</param>
        public LumosResource(string name, ManagedTreeItem item)
            : base(name, ELumosResourceType.MANAGED_TREE) {
            // exactly one of RawData and ManagedData is set, matching the type passed to the base
            // constructor
            RawData = null;
            ManagedData = item;
        }

        /// <summary>
        /// binary data of the resource <br />
        /// only available if <see cref="LumosResourceMetadata.Type"/> is <see cref="ELumosResourceType.RAW"/>
        /// </summary>
        public readonly byte[] RawData;
        /// <summary>
        /// structural data of the resource <br />
        /// only available if <see cref="LumosResourceMetadata.Type"/> is <see cref="ELumosResourceType.MANAGED_TREE"/>
        /// </summary>
        public readonly ManagedTreeItem ManagedData;

        /// <summary>
        /// writes are locked, and Errors hands out a copy of this list taken under the lock
        /// </summary>
        private readonly List<IOError> ioErrors = new List<IOError>();

        /// <summary>
        /// internal function for pushing an IOError to the resource
        /// </summary>
        public void PushIOError(IOError error) {
            lock (ioErrors) {
                ioErrors.Add(error);
            }
        }

        /// <summary>
        /// errors during IO operations for this resource
        /// </summary>
        public IEnumerable<IOError> Errors { get { lock (ioErrors) { return ioErrors.ToList().AsReadOnly(); } } }
    }

    /// <summary>
    /// structural data class for managed resources
    /// </summary>
    [Serializable]
    public class ManagedTreeItem {

        public ManagedTreeItem(string name) {
            // reports ArgumentNullException even for an empty name
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name", "Name can't be null or empty!");

            Name = name;
        }

        /// <summary>
        /// name of the item
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// parent node of this item
        /// </summary>
        public ManagedTreeItem Parent { get; private set; }

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// checks if this item contains a named value of the specified type
        /// </summary>
        public bool hasValue<T>(string name) {
            if (name == null) throw new ArgumentNullException("name");

            // the lock is reentrant, so getValueOrDefault can call this while already holding it
            lock (values) {
                object o;
                // a value stored with another type counts as absent, so getValue returns the
                // default rather than throwing
                return values.TryGetValue(name, out o) && o is T;
            }
        }

        /// <summary>
        /// gets the value with the specified name and type.<br/>
        /// if the value couldn't be retrieved, the default value of the type is returned
        /// </summary>
        public T getValue<T>(string name) {
            return getValueOrDefault(name, default(T));
        }

        /// <summary>
        /// gets the value with the specified name and type.<br/>
        /// if the value could't be retrieved, the given default value is returned
        /// </summary>
        public T getValueOrDefault<T>(string name, T _default = default(T)) {
            if (name == null) throw new ArgumentNullException("name");

            // hasValue and the read are done under one lock so the value cannot be removed between
            // the check and the cast
            lock (values) {
                if (hasValue<T>(name))
                    return (T)values[name];

                return _default;
            }
        }

        /// <summary>
        /// sets a new value with the given name.<br />
        /// if the value is <c>NULL</c>, the value is being removed
        /// </summary>
        public void setValue<T>(string name, T value) {
            if (name == null) throw new ArgumentNullException("name");

            // null cannot be stored, so a missing key and a null value look the same to readers
            if (value != null) {
                lock (values) {
                    values[name] = value;
                }
            } else
                removeValue(name);
        }

        /// <summary>
        /// removes a value by name.
        /// </summary>
        public void removeValue(string name) {
            if (name == null) throw new ArgumentNullException("name");

            lock (values) {
                values.Remove(name);
            }
        }

        /// <summary>
        /// list of all values of this item
        /// </summary>
        public ReadOnlyCollection<Pair<string, object>> Attributes {
            get {
                lock (values) {
                    // the result is a snapshot copy, safe to enumerate while other threads change
                    // the values
                    return values.Select(c => Pair.Create<string, object>(c.Key, c.Value)).ToList().AsReadOnly();
                }
            }
        }

        private readonly List<ManagedTreeItem> children = new List<ManagedTreeItem>();

        /// <summary>
        /// list of all child items
        /// </summary>
        public ReadOnlyCollection<ManagedTreeItem> Children {
            get {
                // this is a live view without locking; GetChild and GetChildren lock before
                // reading it
                return children.AsReadOnly();
            }
        }

        /// <summary>
        /// retrieves a single child item by name
        /// </summary>
        public ManagedTreeItem GetChild(string name) {
            if (name == null) throw new ArgumentNullException("name");

            lock (children) {
                return Children.FirstOrDefault(i => i.Name.Equals(name));
            }
        }

        /// <summary>
        /// retrieves all child items by name
        /// </summary>
        public IEnumerable<ManagedTreeItem> GetChildren(string name) {
            if (name == null) throw new ArgumentNullException("name");

            lock (children) {
                return Children.Where(c => c.Name.Equals(name)).ToList();
            }
        }

        /// <summary>
        /// add a new child tree item
        /// </summary>
        public bool AddChild(ManagedTreeItem child) {
            if (child == null) throw new ArgumentNullException("child");
            // only stops direct self-attachment; attaching an ancestor is not checked and would
            // create a cycle
            if (child == this) throw new ArgumentException("can't be child of self");

            lock (children) {
                // adding a child already held by this item returns false instead of throwing
                if (!children.Contains(child)) {
                    // an item may only have one parent; it must be removed from the old parent
                    // first
                    if (child.Parent != null) throw new ArgumentException("child already attached to other parent.");

                    child.Parent = this;
                    children.Add(child);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// add multiple new children at once
        /// </summary>
        public void AddChildren(IEnumerable<ManagedTreeItem> children) {
            // holding the lock for the whole loop keeps the batch from interleaving with other
            // adds; a failing child stops the loop and earlier children stay added
            lock (this.children) {
                // a null sequence is treated as empty
                foreach (var child in (children ?? new ManagedTreeItem[0])) {
                    AddChild(child);
                }
            }
        }

        /// <summary>
        /// remove a child item
        /// </summary>
        public bool RemoveChild(ManagedTreeItem child) {
            if (child == null) throw new ArgumentNullException("child");

            lock (children) {
                if (children.Remove(child)) {
                    child.Parent = null;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// remove all children
        /// </summary>
        public void RemoveAllChildren() {
            lock (children) {
                // parents are cleared before the list so detached items can be added to another
                // item
                foreach (var child in children)
                    child.Parent = null;

                children.Clear();
            }
        }

        /// <inheritdoc />
        public override string ToString() {
            return "MTI: " + Name;
        }

        /// <summary>
        /// deep copy of values and children; values themselves are shared references, and the clone
        /// has no parent
        /// </summary>
        public ManagedTreeItem Clone() {
            var clone = new ManagedTreeItem(Name);
            foreach (var attribute in Attributes)
                clone.setValue(attribute.Left, attribute.Right);
            // the children are cloned before being added, so the originals keep their parent
            List<ManagedTreeItem> snapshot;
            lock (children) {
                snapshot = children.ToList();
            }
            clone.AddChildren(snapshot.Select(c => c.Clone()));
            return clone;
        }
    }
}
