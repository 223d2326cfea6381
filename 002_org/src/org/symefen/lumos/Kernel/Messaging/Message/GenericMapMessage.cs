using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Tools;

namespace org.symefen.lumos.Kernel.Messaging.Message
{
    /// <summary>
    /// Message implementation which allows to store arbitrary objects in a generic map.
    /// </summary>
    [Serializable]
    public class GenericMapMessage : AbstractMessage
    {
        /// <summary>
        /// Message values.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
	
        /// <returns> Unique ID of this message. </returns>
        public override string UniqueID
        {
            get
            {
                // The keys are sorted so that the merge key does not depend on insertion order;
                // only the key names count, never the values.
                return LumosTools.Implode(values.Keys.OrderBy(c => c), "#");
            }
        }

        /// <summary>
        /// Returns the value for the key.
        /// </summary>
        /// <param name="key">Half of key value pair.</param>
        /// <param name="value">Value of the specified key.</param>
        /// <returns>True if key exists.</returns>
        public bool TryGetValue<T>(String key, out T value)
        {
            object q;
            // A key whose value is of another type, or is null, returns false just as a missing
            // key does.
            if (values.TryGetValue(key, out q) && q is T)
            {
                value = (T)q;
                return true;
            } 
            value = default(T);
            return false;
        }

        /// <summary>
        /// Sets the key value pair.
        /// </summary>
        /// <param name="key">Half of key value pair.</param>
        /// <param name="value">Half of key value pair.</param>
        public void SetValue(string key, object value)
        {
            // Setting an existing key overwrites its value; the keys decide which messages merge.
            values[key] = value;
        }
    }
}
