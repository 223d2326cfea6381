/*
 * Holds a serializable description of a filter graph: an ID, its input and output nodes, and the
 * nodes and edges passed at construction, which are copied into private lists and exposed only as
 * read-only views.
 */
using LumosLIB.Kernel.FilterGraph.Nodes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LumosLIB.Kernel.FilterGraph.Graph
{
    [Serializable]
    public class GraphMetadata
    {
        public readonly String ID;

        private readonly List<GraphEdgeMetadata> _connections = new List<GraphEdgeMetadata>();

        private readonly List<GraphNodeMetadata> _nodes = new List<GraphNodeMetadata>();

        public GraphMetadata(String id, GraphNodeMetadata input, GraphNodeMetadata output, IEnumerable<GraphNodeMetadata> nodes,
                                    IEnumerable<GraphEdgeMetadata> edges)
        {
            ID = id;
            InputNode = input;
            OutputNode = output;
            // AddRange copies the elements out of both sequences here, so later changes to the
            // caller's collections do not show up in Nodes or Connections; a null sequence throws
            // ArgumentNullException.
            _nodes.AddRange(nodes);
            _connections.AddRange(edges);
        }

        public readonly GraphNodeMetadata InputNode;

        public readonly GraphNodeMetadata OutputNode;

        public ReadOnlyCollection<GraphEdgeMetadata> Connections
        {
            get
            {
                // AsReadOnly wraps the live list without copying it, and each call returns a new
                // wrapper.
                return _connections.AsReadOnly();
            }
        }

        public ReadOnlyCollection<GraphNodeMetadata> Nodes
        {
            get
            {
                return _nodes.AsReadOnly();
            }
        }
    }
}
