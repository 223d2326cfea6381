/*
 * Pairs a metadata ID with the InputID of the listener it belongs to, so the pair can act as one
 * comparable and hashable key.
 */
using org.symefen.lumos.Kernel.Input;
using System;

// ReSharper disable CheckNamespace
namespace org.symefen.lumos.Kernel.Input
// ReSharper restore CheckNamespace
{
    [Serializable]
    public struct InputListenerMetadataID : IEquatable<InputListenerMetadataID>
    {
        public readonly InputID ListenerID;
        public readonly string MetadataID;

        public InputListenerMetadataID(InputID listenerId, string metadataId)
            : this()
        {
            ListenerID = listenerId;
            MetadataID = metadataId;
        }

        public override bool Equals(object obj)
        {
            return obj is InputListenerMetadataID && Equals((InputListenerMetadataID) obj);
        }

        public override int GetHashCode()
        {
            // Only ListenerID feeds the hash, so keys for one listener with different metadata IDs
            // land in the same bucket and only Equals separates them.
            return ListenerID.GetHashCode();
        }

        public override string ToString()
        {
            return "ILMID: " + MetadataID + "#" + ListenerID;
        }

        public bool Equals(InputListenerMetadataID other)
        {
            // MetadataID.Equals is called on the instance, so a null MetadataID here throws
            // NullReferenceException.
            return ListenerID.Equals(other.ListenerID) && MetadataID.Equals(other.MetadataID);
        }
    }
}
