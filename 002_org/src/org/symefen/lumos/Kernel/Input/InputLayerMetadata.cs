/*
 * Read-only snapshot of one input layer: its ID, its root channel-metadata nodes, each registered
 * channel's metadata, and its name. Equality and hashing use only the ID, so snapshots of the same
 * layer taken at different times compare equal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.Input
{
    /// <summary>
    /// Metadata-Implementierung für Input-Layer.
    /// 
    /// Metadata generiert man sich immer aus einem InputLayer über 
    /// die Metadata-Property. Man bekommt dann eine Read-Only-Kopie.
    /// </summary>
    [Serializable()]
    public sealed class InputLayerMetadata
    {
        public readonly InputID ID;
        public readonly ReadOnlyCollection<InputChannelMetadata> Channels;
        public readonly ReadOnlyCollection<InputChannelMetadata> InputChannels;

        private readonly string _name;

        public InputLayerMetadata(InputID id, IEnumerable<InputChannelMetadata> channels, IEnumerable<InputChannelMetadata> inputChannels, string name)
        {
            this.ID = id;
            // The lists copy the references, so later changes to the source collections do not
            // reach the snapshot, but the nodes themselves are shared.
            this.Channels = new List<InputChannelMetadata>(channels).AsReadOnly();
            this.InputChannels = new List<InputChannelMetadata>(inputChannels).AsReadOnly();
            this._name = name;
        }

        public string Name
        {
            get
            {
                // A null or empty name is reported as "NoNameLayer".
                if (!String.IsNullOrEmpty(_name))
                    return this._name;
                return "NoNameLayer";
            }
        }

        public override string ToString()
        {
            return "ILM: " + this.Name;
        }

        /// <summary>
        /// Ignores name and channel lists; two snapshots are equal when their `ID`s are equal by
        /// `Object.Equals`, which is consistent with `GetHashCode`.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is InputLayerMetadata)
            {
                InputLayerMetadata other = (InputLayerMetadata)obj;
                return Object.Equals(this.ID, other.ID);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
    }
}
