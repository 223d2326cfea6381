/*
 * Gives an ObjectContainer a separate identity: equality and hashing use only ID, so wrappers of
 * one container with different IDs are distinct dictionary keys, while ToString shows the
 * container's text.
 */
using System;

namespace DMXLIB
{
    [Serializable]
    public class ObjectContainerWrapper
    {
        public readonly string ID;
        public readonly ObjectContainer Member;

        public ObjectContainerWrapper(string id, ObjectContainer member)
        {
            ID = id;
            Member = member;
        }

        public override string ToString()
        {
            return Member.ToString();
        }

        public override bool Equals(object obj)
        {
            ObjectContainerWrapper r = obj as ObjectContainerWrapper;
            return r != null && r.ID.Equals(ID);
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
    }
}
