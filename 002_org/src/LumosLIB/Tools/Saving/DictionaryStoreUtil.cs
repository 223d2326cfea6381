using System;
using System.Collections.Generic;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Resource;

namespace LumosLIB.Tools.Saving
{
    /// <summary>
    /// Utility Class to save and load Dictionaries with Key/Value Pairs
    /// </summary>
    public static class DictionaryStoreUtil
    {
        /// <summary>
        /// Saves a Dictionary with the given source Dictionary and its Keys/Values/Mappings
        /// </summary>
        /// <typeparam name="Key">Type of the Keys</typeparam>
        /// <typeparam name="Value">Type of the Saved Value (could be changed if valueGetter changes output type)</typeparam>
        /// <typeparam name="SaveValue">Type of the Value inside the source Dictionary</typeparam>
        /// <param name="item">Destination of the ManagedTreeItem</param>
        /// <param name="dict">Dictionary to save the Keys/Values</param>
        /// <param name="valueGetter">Function that returns a Output Value for a supplied SaveValue</param>
        public static void saveDictionary<Key, Value, SaveValue>(ManagedTreeItem item, Dictionary<Key, Value> dict, Func<Value, SaveValue> valueGetter)
        {
            // Locks on the dictionary instance itself; this only excludes writers that lock on the
            // same object.
            lock (dict)
            {
                foreach (var entry in dict)
                {
                    // Each entry becomes its own KeyValuePair child appended to item; existing
                    // children are kept, so saving twice duplicates entries.
                    var child = new ManagedTreeItem("KeyValuePair");

                    child.setValue("Key", entry.Key);
                    child.setValue("Value", valueGetter(entry.Value));

                    item.AddChild(child);
                }
            }
        }

        /// <summary>
        /// Saves a Dictionary with the given source Dictionary and its Keys/Values/Mappings
        /// </summary>
        /// <typeparam name="Key">Type of the Keys</typeparam>
        /// <typeparam name="Value">Type of the Saved Value (could be changed if valueGetter changes output type)</typeparam>
        /// <param name="item">Destination of the ManagedTreeItem</param>
        /// <param name="dict">Dictionary to save the Keys/Values</param>
        public static void saveDictionary<Key, Value>(ManagedTreeItem item, Dictionary<Key, Value> dict)
        {
            saveDictionary(item, dict, value => value);
        }

        /// <summary>
        /// Loads a Dictionary with the given Values/Mappings from a saved ManagedTreeItem Tree
        /// </summary>
        /// <typeparam name="Key">Type of the Keys</typeparam>
        /// <typeparam name="Value">Type of the Dictionary Values</typeparam>
        /// <typeparam name="LoadValue">Type of the Value inside the ManagedTreeItems</typeparam>
        /// <param name="item">Source of the ManagedTreeItem</param>
        /// <param name="dict">Destination Dictionary where the items should be added</param>
        /// <param name="valueGetter">Function that returns a Output Value for a supplied LoadValue</param>
        public static void loadDictionary<Key, Value, LoadValue>(ManagedTreeItem item, Dictionary<Key, Value> dict, Func<LoadValue, Value> valueGetter)
        {
            // Every child of item is read as a pair, whatever its name; a child missing Key or
            // Value of the expected type aborts the load partway, leaving earlier entries in dict.
            lock (dict)
            {
                foreach (var child in item.Children)
                {
                    if(!child.hasValue<Key>("Key"))
                        throw ItemLoadException.UnableToLoad("Key", "KeyValuePair");

                    if(!child.hasValue<LoadValue>("Value"))
                        throw ItemLoadException.UnableToLoad("Value", "KeyValuePair");

                    var value = valueGetter(child.getValue<LoadValue>("Value"));
                    // A null converted value is skipped rather than stored. Duplicate keys
                    // overwrite, so the last one read wins.
                    if (value != null)
                        dict[child.getValue<Key>("Key")] = value;
                }
            }
        }

        /// <summary>
        /// Loads a Dictionary with the given Values/Mappings from a saved ManagedTreeItem Tree
        /// </summary>
        /// <typeparam name="Key">Type of the Keys</typeparam>
        /// <typeparam name="Value">Type of the Dictionary Values</typeparam>
        /// <param name="item">Source of the ManagedTreeItem</param>
        /// <param name="dict">Destination Dictionary where the items should be added</param>
        public static void loadDictionary<Key, Value>(ManagedTreeItem item, Dictionary<Key, Value> dict)
        {
            loadDictionary<Key, Value, Value>(item, dict, value => value);
        }
    }
}
