/*
 * Pairs a display text with an arbitrary tag; equality, hashing and ToString use only the text.
 */
using System;

namespace DMXLIB
{
    [Serializable]
    public class ObjectContainer
    {
        public readonly string Text;
        /// <summary>
        /// Not serialized, so a deserialized container keeps its text but has a null tag.
        /// </summary>
        [NonSerialized]
        public readonly object Tag;

        public ObjectContainer(string text, object tag)
        {
            Text = text;
            Tag = tag;
        }

        public override bool Equals(object obj)
        {
            if (obj is ObjectContainer)
            {
                return ((ObjectContainer)obj).Text.Equals(Text);
            }
            // A plain string with the same text also counts as equal.
            if (obj is string)
            {
                return ((string)obj).Equals(Text);                
            }
            return false;
        }

        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
