namespace org.symefen.lumos.Kernel.HAL.Lists
{
    using org.symefen.lumos.Kernel.PropertyType;
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Interface to access lists of enum objects.
    /// </summary>
    public interface IGUIItemList
    {
        /// <summary>
        /// Returns the Id of this source
        /// </summary>
        string ID { get; }

        /// <summary>
        /// Returns the list type id.
        /// </summary>
        string ListType { get; }

        /// <summary>
        /// Returns the name of this source.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Indicates if this is the default list for the given enum type.
        /// </summary>
        bool IsDefault { get; }

        /// <summary>
        /// Returns the type of the items.
        /// </summary>
        Type ItemType { get; }

        /// <summary>
        /// Returns true if list is readonly
        /// </summary>
        bool Readonly { get; }

        /// <summary>
        /// Returns a collection of all items in this list.
        /// </summary>
        ReadOnlyCollection<IEnumObject> Items { get; }

        /// <summary>
        /// Returns the number of items in this list.
        /// </summary>
        int ItemsCount { get; }
                
        /// <summary>
        /// Indicates all possible items that may be added to this list.
        /// </summary>
        ReadOnlyCollection<IEnumObject> PossibleItems { get; }

        /// <summary>
        /// Moves an object from position to another
        /// </summary>
        void moveObject( int fromPos, int newPosition );

        /// <summary>
        /// Adds a new object to this list if possible.
        /// </summary>
        void addObject( IEnumObject obj );

        /// <summary>
        /// Removes a item from this list if possible at the given position.
        /// </summary>
        /// <param name="fromPos"></param>
        void removeObjectAt( int fromPos );
    }
}
