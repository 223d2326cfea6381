/*
 * Carries the output of one processed graph as string values keyed by GraphNodePortID. GraphID and
 * the list of keys form the UniqueID. getParameter exposes the graph ID under PARA_GRAPH_ID.
 */
using System;
using System.Collections.Generic;
using LumosLIB.Tools;
using org.symefen.lumos.Kernel.Input.v2;

namespace org.symefen.lumos.Kernel.Messaging.Message.Input.v2
{
    [Serializable]
    public class GraphProcessedMessage : AbstractMessage
    {
        public static readonly string PARA_GRAPH_ID = "GraphID";

        public readonly string GraphID;

        private readonly Dictionary<GraphNodePortID, string> _values;

        private readonly string _idString;

        public GraphProcessedMessage(string graphId, Dictionary<GraphNodePortID, string> values)
        {
            // A null graphId becomes empty, so GraphID and UniqueID never contain the text of a
            // null.
            GraphID = graphId ?? string.Empty;
            _values = values;
            // The ID string is computed once from the keys as given. With no dictionary it is
            // empty, making UniqueID e.g. "g1#".
            _idString = values?.Keys.Implode('#') ?? string.Empty;
        }

        /// <summary>
        /// Returns null when there is no dictionary or no such key, and an empty string when the
        /// key maps to null. Callers can therefore tell a missing port from an empty value.
        /// </summary>
        public string TryGetValue(GraphNodePortID key)
        {
            string value = null;
            if (_values?.TryGetValue(key, out value) ?? false) return value ?? string.Empty;
            return null;
        }

        public override string UniqueID => GraphID+"#"+_idString;

        /// <param name="name">
        ///            Name of the param </param>
        /// <returns> The string value of the parameter, or null if not set </returns>
        public override string getParameter(string name)
        {
            // Only "GraphID" is answered here. Any other name falls through to AbstractMessage,
            // which returns null.
            if (PARA_GRAPH_ID.Equals(name))
            {
                return GraphID;
            }
            return base.getParameter(name);
        }
    }
}
