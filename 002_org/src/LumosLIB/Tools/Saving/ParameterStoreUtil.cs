using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Kernel;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Resource;

namespace LumosLIB.Tools.Saving
{
    /// <summary>
    /// Utility to Save and Load Parameters in the right for (such as ParameterValueStore and ValueID)
    /// </summary>
    public static class ParameterStoreUtil
    {
        public static readonly String PARAMETER_MANAGED_NODE_NAME = "Parameter";

        public static IEnumerable<ManagedTreeItem> SaveParameters<T>(IEnumerable<T> parameters, Func<T, Object> valueGetter) where T : GenericParameter
        {
            // Only persistent parameters are saved. A null sequence is treated as empty.
            return SaveParameters(parameters.NullToEmpty().Where(c => c.IsPersistent).Cast<ParameterBase>(), p => valueGetter(p as T));
        }

        /// <summary>
        /// Saves parameters (all that are non-null) for the given output
        /// Sorts the parameters by SaveOrder, descending
        /// </summary>
        /// <param name="parameters">Parameters to save</param>
        /// <param name="valueGetter">Function that gets the Parameter Value to Save</param>
        /// <returns>The Parameter Tree</returns>
        public static IEnumerable<ManagedTreeItem> SaveParameters(IEnumerable<ParameterBase> parameters, Func<ParameterBase, Object> valueGetter)
        {
            // Higher SaveOrder comes first, so on load those values are applied before lower ones.
            // The result is lazy, so nothing runs until it is enumerated.
            foreach (var item in parameters.NullToEmpty().OrderByDescending(c => c.SaveOrder))
            {
                var paramval = valueGetter(item);

                if (paramval != null)
                {
                    // Containers are rejected outright; callers must pass a Pair of ID and value
                    // instead.
                    if (paramval is ParameterValueContainer)
                        throw new InvalidOperationException("ParameterValueContainer should not be serialized, store ValueID instead: " + item.Name);

                    var node = new ManagedTreeItem(PARAMETER_MANAGED_NODE_NAME);

                    node.setValue("Name", item.Name);

                    // A Pair<String,Object> is split into separate ID and Value entries;
                    // LoadParameters reassembles it.
                    var valueIDPair = paramval as Pair<String, Object>;
                    if (valueIDPair != null)
                    {
                        node.setValue("ID", valueIDPair.Left);
                        node.setValue("Value", valueIDPair.Right);
                    }
                    else
                    {
                        node.setValue("Value", paramval);
                    }


                    yield return node;
                }
            }
        }

        /// <summary>
        /// Loads Parameters for from a (STORED) ManagedTreeItem Tree for a given input
        /// 
        /// </summary>
        /// <param name="items">The Parameter ManagedTreeItems</param>
        /// <param name="valueSetter">Function that sets the values of the saved Parameters</param>
        public static void LoadParameters(IEnumerable<ManagedTreeItem> items, Action<String, Object> valueSetter)
        {
            // Items with other names are ignored silently, but a Parameter item without a String
            // Name or any Value throws.
            foreach (var item in items.NullToEmpty().Where(c => c.Name.Equals(PARAMETER_MANAGED_NODE_NAME)))
            {
                if (!item.hasValue<String>("Name"))
                    throw ItemLoadException.UnableToLoad("Name", "Parameter");

                var name = item.getValue<String>("Name");

                if (!item.hasValue<Object>("Value"))
                    throw ItemLoadException.UnableToLoad("Value", "Parameter: " + name);

                var value = item.getValue<Object>("Value");

                // With no ID stored the raw value is passed on; with an ID the setter receives
                // Pair.Create(ID, value), mirroring SaveParameters.
                var valueID = item.getValueOrDefault<String>("ID", null);

                if (valueID == null)
                    valueSetter(name, value);
                else
                    valueSetter(name, Pair.Create(valueID, value));
            }
        }
    }
}
