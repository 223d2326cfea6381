/*
 * Declares the two callback signatures that a ChangeEventList<T> uses for change notifications,
 * and both pass the list itself as the source.
 */
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Naming;

namespace LumosLIB.Tools.Collections {
    public delegate void ListChangedCollectionEvent<T>(ChangeEventList<T> source, CollectionPropertyChangedEventArgs args);
    public delegate void ListChanged<T>(ChangeEventList<T> source, EListChangeType type, params ListChangedItem<T>[] items);

}
