/*
 * Keeps a registry of graphs keyed by graph ID and a registry of node factories keyed by factory
 * ID, and guards each one by locking its own dictionary. Node, connection and parameter calls look
 * up the graph and then the node by ID and hand the work to IGraph or IGraphNode. When a lookup
 * fails they return false, null or an empty sequence instead of throwing. New nodes come from
 * whichever registered factory lists the requested metadata ID. The class also builds small
 * adapter graphs that translate between BUTTON and RANGE input channels.
 */
using System;
using System.Xml.Linq;
using System.Collections.Generic;
using org.symefen.lumos.Kernel;
using org.symefen.lumos.Kernel.Input.Graph;
using org.symefen.lumos.Kernel.Plugin;
using org.symefen.lumos.Kernel.Run;
using log4net;
using System.Collections.ObjectModel;
using System.Linq;
using LumosLIB.Kernel.FilterGraph.Graph;
using org.symefen.lumos.Kernel.Exceptions;
using org.symefen.lumos.Kernel.Scene;
using org.symefen.lumos.Kernel.Input;
using org.symefen.lumos.Kernel.Resource;
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Kernel.FilterGraph.Factory;
using LumosLIB.Kernel.FilterGraph.Nodes.Worker;
using LumosLIB.Tools;

namespace LumosLIB.Kernel.FilterGraph {
    public abstract class AbstractGraphManager : AbstractManagerAndService,IGraphManager {

        // The Key is the Graph-ID
        private readonly Dictionary<string, IGraph> _graphs = new Dictionary<string, IGraph>();
        // The Key is the Factory-Type
        private readonly Dictionary<string, INodeFactory> _factorys = new Dictionary<string, INodeFactory>();

        protected AbstractGraphManager() {
        
        }

        #region implemented abstract members of GraphManager

        /// <summary>
        /// Returns the Metadata from all Graphs
        /// </summary>
        public ReadOnlyCollection<GraphMetadata> Graphs {
            get {
                // The values are copied into a new list while the lock is held, so callers can
                // enumerate the result after the lock is released; metadata is read at call time.
                lock(_graphs) { return _graphs.Values.Select(c => c.Metadata).ToList().AsReadOnly(); }
            }
        }

        /// <summary>
        /// Return the Graph with the given ID
        /// </summary>
        /// <param name="graphId"></param>
        /// <returns></returns>
        public IGraph GetGraphByID(string graphId) {
            // An unknown ID yields null rather than an exception, and every lookup helper below
            // depends on that null check.
            lock(_graphs) { return _graphs.ContainsKey(graphId) ? _graphs[graphId] : null; }
        }

        public IGraphNode GetGraphNodeByID(string graphId, string nodeId) {
            var g = GetGraphByID(graphId);
            if (g != null) {
                // The graph's node list is searched outside the registry lock; SingleOrDefault
                // returns null when no node matches and throws InvalidOperationException when two
                // nodes share the same NodeID.
                return g.Nodes.SingleOrDefault(c => c.ID.NodeID.Equals(nodeId));
            }
            return null;
        }

        /// <summary>
        /// Collects the available Node-Metadatas of all Factorys
        /// </summary>
        public ReadOnlyCollection<GraphNodeMetadata> AvailableNodes {
            get {
                lock (_factorys)
                {
                    // Flattens every factory's templates into one list; entries from different
                    // factories are not merged, so duplicates can appear.
                    return _factorys.Values.SelectMany(c => c.AvailableNodes).ToList().AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Collects the Node-Metadatas of one Graph
        /// </summary>
        /// <param name="graphId"></param>
        /// <returns></returns>
        public IEnumerable<GraphNodeMetadata> GetAvailableNodes(string graphId) {
            var g = GetGraphByID(graphId);
            if (g != null) {
                // Unlike AvailableNodes, this reports the nodes already placed in one graph, not
                // what the factories can build; an unknown graph gives an empty sequence, not
                // null.
                return g.Metadata.Nodes;
            }
            return Enumerable.Empty<GraphNodeMetadata>();
        }

        public void RegisterNodeFactory(INodeFactory factory) {
            lock (_factorys) {
                // A second factory with an existing ID is rejected with an exception instead of
                // replacing the first one.
                if (_factorys.ContainsKey(factory.ID)) throw new AlreadyRegisteredException("A Factory with this ID already exists: " + factory.ID);
                _factorys[factory.ID] = factory;
            }
        }

        public IGraph createNewGraph() {
            lock(_graphs) {
                // Each graph gets a fresh GUID string as its ID, and that ID is also its key in
                // the registry.
                var g = new Graph.Graph(Guid.NewGuid().ToString());
                _graphs[g.ID] = g;
                return g;
            }
        }

        public void deleteGraph(string graphId) {
            lock(_graphs) {
                if (_graphs.ContainsKey(graphId)) {
                    // The graph is disposed before it is removed from the registry; an unknown ID
                    // does nothing.
                    _graphs[graphId].Dispose();
                    _graphs.Remove(graphId);
                }
            }
        }

        public bool createNewNodeInGraph(string graphId, string newNodeID, GraphNodeMetadata meta) {
            // Both locks are held, factories first and then graphs, while the factory builds the
            // node. The method returns false if the graph is unknown, if no factory offers
            // meta.ID, or if the factory returns null.
            lock (_factorys) {
                lock (_graphs) {
                    //Find the graph
                    if (_graphs.ContainsKey(graphId)) {
                        var graph = _graphs[graphId];
                        // If several factories list the same metadata ID, the one chosen depends
                        // on the dictionary's enumeration order.
                        var factory = _factorys.Values.FirstOrDefault(c => c.AvailableNodes.Any(d => d.ID.Equals(meta.ID)));
                        //Find the factory
                        if (factory != null) {
                            // The template is handed on with the target graph as its GraphID,
                            // so the node gets an ID (and port IDs) of this graph.
                            var node = factory.createNewInstance(newNodeID, new GraphNodeMetadata(new GraphNodeID(graphId, meta.ID.NodeID), meta.Type, meta.Name));
                            //Add the node to the graph
                            if(node != null) {
                                graph.AddNode(node);
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public bool deleteNodeInGraph(GraphNodeID id) {
            var g = GetGraphByID(id.GraphID);
            if (g != null) {
                // Returns the graph's own RemoveNode result; an unknown graph gives false.
                return g.RemoveNode(id.NodeID);
            }
            return false;
        }

        public bool createConnection(GraphPortID portA, GraphPortID portB) {
            // Connections may only join ports of the same graph, so a pair of ports from two
            // graphs is refused before any lookup.
            if (portA.NodeID.GraphID != portB.NodeID.GraphID) {
                return false;
            }
            var graph = GetGraphByID(portA.NodeID.GraphID);
            if (graph != null) {
                return graph.AddConnection(portA, portB);
            }
            return false;
        }

        public bool removeConnection(GraphPortID portA, GraphPortID portB) {
            if (portA.NodeID.GraphID != portB.NodeID.GraphID) {
                return false;
            }
            var graph = GetGraphByID(portA.NodeID.GraphID);
            if(graph != null) {
                return graph.RemoveConnection(portA, portB);
            }
            return false;
        }

        public IEnumerable<GraphNodeParameter> getParameters(GraphNodeID node) {
            // An unknown node gives null here, not an empty sequence, so callers must check for
            // null.
            var n = GetGraphNodeByID(node.GraphID, node.NodeID);
            if(n != null) {
                return n.Parameters;
            }
            return null;
        }

        public object getParameter(GraphNodeID node, GraphNodeParameter parameter) {
            var n = GetGraphNodeByID(node.GraphID, node.NodeID);
            if (n != null) {
                return n.getParameter(parameter);
            }
            return null;
        }

        public bool setParameter(GraphNodeID node, GraphNodeParameter parameter, Object value) {
            var n = GetGraphNodeByID(node.GraphID, node.NodeID);
            if (n != null) {
                return n.setParameter(parameter, value);
            }
            return false;
        }

        public bool testParameter(GraphNodeID node, GraphNodeParameter parameter, Object value) {
            var n = GetGraphNodeByID(node.GraphID, node.NodeID);
            if (n != null) {
                return n.testParameter(parameter, value);
            }
            return false;
        }

        /// <summary>
        /// Copies every parameter of nodeB that nodeA has too (same name and type) and that nodeA
        /// accepts; returns how many were copied.
        /// </summary>
        public int copyParameters(GraphNodeID nodeA, GraphNodeID nodeB) {
            var a = GetGraphNodeByID(nodeA.GraphID, nodeA.NodeID);
            var b = GetGraphNodeByID(nodeB.GraphID, nodeB.NodeID);
            // A missing node on either side means nothing is copied, and the result is 0.
            if (a == null || b == null) return 0;
            int count = 0;
            // Values flow from nodeB into nodeA. For example, if B has three parameters, two also
            // exist in A, and A rejects one value, the result is 1.
            foreach (var pb in b.Parameters) {
                // A parameter counts as shared only when both its name and its ParameterType are
                // equal.
                var pa = a.Parameters.FirstOrDefault(c => c.Name == pb.Name && c.ParameterType == pb.ParameterType);
                if (pa == null) continue;
                var value = b.getParameter(pb);
                // Because of the short-circuit, setParameter is never called for a value that
                // testParameter rejected.
                if (a.testParameter(pa, value) && a.setParameter(pa, value)) count++;
            }
            return count;
        }

        public bool CanCreateAdapterGraph(EInputChannelType sourceType, EInputChannelType targetType) {
            // Only the RANGE→BUTTON and BUTTON→RANGE pairs are supported; every other pair,
            // including same-type pairs, gives false.
            switch(sourceType) {
                case EInputChannelType.RANGE:
                    return targetType == EInputChannelType.BUTTON;
                case EInputChannelType.BUTTON:
                    return targetType == EInputChannelType.RANGE;
            }
            return false;
        }

        /// <summary>
        /// Supports the same two pairs as CanCreateAdapterGraph and returns null for any other
        /// pair. The new graph is registered through createNewGraph, so deleteGraph can remove it
        /// later.
        /// </summary>
        public IGraph CreateAdapterGraph(EInputChannelType sourceType, EInputChannelType targetType) {
            if ((sourceType == EInputChannelType.BUTTON) && (targetType == EInputChannelType.RANGE)) {
                var g = createNewGraph();
                var input = "ButtonInputPort";
                var output = "RangeOutputPort";

                // Each adapter has exactly one graph input and one graph output, which is what the
                // Single() calls below rely on.
                g.Input.AddInput(EGraphIOType.RAW, input);
                g.Output.AddOutput(EGraphIOType.RAW, output);

                // For BUTTON→RANGE the raw value only passes through; Single() requires
                // PassThrough to have exactly one INPUT port and one OUTPUT port.
                var passThrough = new PassThrough(new GraphNodeID(g.ID, Guid.NewGuid().ToString()));

                g.AddNode(passThrough);

                g.AddConnection(g.Input.Ports.Single().ID, passThrough.Ports.Single(c => c.IO == EGraphPort.INPUT).ID);
                g.AddConnection(passThrough.Ports.Single(c => c.IO == EGraphPort.OUTPUT).ID, g.Output.Ports.Single().ID);

                return g;
            }
            if ((sourceType == EInputChannelType.RANGE) && (targetType == EInputChannelType.BUTTON)) {
                var g = createNewGraph();
                var input = "RangeInputPort";
                var output = "ButtonOutputPort";

                g.Input.AddInput(EGraphIOType.RAW, input);
                g.Output.AddOutput(EGraphIOType.RAW, output);

                // For RANGE→BUTTON the value goes through a chain: graph input →
                // Convert2DoubleArray → Schmitttrigger → Convert2Double → graph output.
                IGraphNode conv = new Convert2DoubleArray(new GraphNodeID(g.ID, Guid.NewGuid().ToString()));
                g.AddNode(conv);
                //Convert the Input to a double array
                var convInputPort = conv.Ports.Single(c => c.IO == EGraphPort.INPUT);
                g.AddConnection(g.Input.Ports.Single().ID, convInputPort.ID);
                //Apply a Schmitttrigger
                var schmitt = new Schmitttrigger(new GraphNodeID(g.ID, Guid.NewGuid().ToString()));
                g.AddNode(schmitt);
                LinkSingleNodes(g, conv, schmitt);

                //Convert double array to a double value
                conv = new Convert2Double(new GraphNodeID(g.ID, Guid.NewGuid().ToString()));
                g.AddNode(conv);
                LinkSingleNodes(g, schmitt, conv);
                //Link with Output
                var convOutputPort = conv.Ports.Single(c => c.IO == EGraphPort.OUTPUT);
                g.AddConnection(convOutputPort.ID, g.Output.Ports.Single().ID);
                
                return g;
            }
            return null;
        }

        private void LinkSingleNodes(IGraph g, IGraphNode source, IGraphNode target) {
            // Each node must have exactly one port that can receive and exactly one that can send,
            // counting IO ports on either side; otherwise Single() throws.
            var targetPort = target.Ports.Single(c => c.IO.EqualsOne(new[] { EGraphPort.INPUT, EGraphPort.IO }));
            var sourcePort = source.Ports.Single(c => c.IO.EqualsOne(new[] { EGraphPort.OUTPUT, EGraphPort.IO }));
            g.AddConnection(targetPort.ID, sourcePort.ID);
        }
        #endregion
        
    };
}
