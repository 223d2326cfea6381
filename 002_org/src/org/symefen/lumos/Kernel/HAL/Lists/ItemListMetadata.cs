/*
 * Wraps a type string in a serializable value whose equality, hash code and text all come from
 * that string.
 */
using System;

namespace org.symefen.lumos.Kernel.HAL.Lists
{
    [Serializable]
    public class ItemListMetadata
    {
        public readonly String Type;

        public ItemListMetadata(String type)
        {
            Type = type;
        }

		public override String ToString()
		{
			return Type;
		}

		public override bool Equals(Object obj)
		{
			// Any ItemListMetadata, subclasses included, with an equal Type string counts as
			// equal.
			if (obj is ItemListMetadata)
				return Type.Equals(((ItemListMetadata)obj).Type);
			else
				return false;
		}

		public override int GetHashCode()
		{
			return Type.GetHashCode();
		}
	}
}
