/*
 * Immutable value pairing a list position and element with an optional source position; the
 * two-argument constructor leaves SourceIndex null.
 */
using System;

namespace LumosLIB.Tools.Collections
{
    public struct ListChangedItem<T>
    {
        public readonly Int32 Index;
        public readonly Int32? SourceIndex;
        public readonly T Item;

        public ListChangedItem(Int32 index, T item)
            :this(index, null, item)
        {
            
        }

        public ListChangedItem(Int32 index, Int32? sourceIndex, T item)
        {
            Index = index;
            Item = item;
            SourceIndex = sourceIndex;
        }
    }
}
