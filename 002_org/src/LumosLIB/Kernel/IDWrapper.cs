using System;

namespace LumosLIB.Kernel
{
    /// <summary>
    /// Little wrapper class for Id-Name -Pairs. This is mainly used for the display in the GUI.
    /// </summary>
    [Serializable]
    public struct IDWrapper
    {
        public static readonly IDWrapper Empty = new IDWrapper(string.Empty, string.Empty);
        public readonly string ID;
        public readonly string Name;

        /// <summary>
        /// Equality and hashing use only ID, so two wrappers with the same ID but different names
        /// are equal.
        /// </summary>
        public IDWrapper(string id, string name)
        {
            ID = id;
            Name = name;
        }

        public override bool Equals(object obj)
        {
            if (obj is IDWrapper)
                return object.Equals(ID, ((IDWrapper)obj).ID);
            return false;
        }

        public override int GetHashCode()
        {
            if (ID != null)
                return ID.GetHashCode();
            // A null ID falls back to the default struct hash.
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Returns an empty string for a null Name so that GUI lists never display "null".
            return Name ?? string.Empty;
        }
    }
}
