/*
 * Holds a processing graph of filter nodes between a dedicated Input node and Output node, joined
 * by edges that run from an output port to an input port. Connections are admitted only when port
 * directions and types fit and no cycle would form. After every edge change or end change, each
 * node gets a level: its longest distance from Input. process then runs the nodes level by level
 * and pushes each output value along its edges to the target nodes. Values enter through setInput
 * and leave through getOutput. Locks on the node and edge lists guard changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using org.symefen.lumos;
using org.symefen.lumos.Kernel.Naming;
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Kernel.FilterGraph.Nodes.IO;
using LumosLIB.Tools;
namespace LumosLIB.Kernel.FilterGraph.Graph
{
    /// <summary>
    /// Input and Output are kept apart from _nodes and join the node set only through ProcessNodes.
    /// So Nodes lists only inner nodes, Dispose disposes only those, and RemoveNode returns false
    /// for either end.
    /// </summary>
    public class Graph : IGraph, IDisposable, ILookupable
    {
        /// <summary>
        /// _nodes and _edges double as lock objects; methods that hold both take _nodes first.
        /// </summary>
        private readonly List<IGraphNode> _nodes = new List<IGraphNode>();
        private readonly List<IGraphEdge> _edges = new List<IGraphEdge>();
        /// <summary>
        /// Every GraphNodeID built from a bare string carries this value, so node IDs only match
        /// within this graph.
        /// </summary>
        private readonly string id;

        private IGraphInputNode _input;
        private IGraphOutputNode _output;
        private bool _disposed;

        /// <summary>
        /// Input is set before Output, so the first ReassignNodeLevels call is skipped while Output
        /// is still null; levels are first computed when Output is set.
        /// </summary>
        public Graph(string id)
        {
            this.id = id;
            Input = new GenericInputNode(new GraphNodeID(ID, typeof(GenericInputNode).Name));
            Output = new GenericOutputNode(new GraphNodeID(ID, typeof(GenericOutputNode).Name));
        }

        /// <summary>
        /// Chains to the one-argument constructor, so default generic ends are created and then
        /// replaced. A null end makes process do nothing, setInput a no-op, getOutput return null
        /// and IsDirty return false.
        /// </summary>
        public Graph(string id, IGraphInputNode input, IGraphOutputNode output)
            : this(id)
        {
            Input = input;
            Output = output;
        }

        public IGraphInputNode Input
        {
            get { return _input; }
            // Each end change recomputes levels, because levels count from Input.
            private set
            {
                _input = value;
                ReassignNodeLevels();
            }
        }

        public IGraphOutputNode Output
        {
            get { return _output; }
            private set
            {
                _output = value;
                ReassignNodeLevels();
            }
        }

        public IEnumerable<IGraphNode> Nodes
        {
            get
            {
                lock (_nodes)
                    return _nodes.AsReadOnly();
            }
        }

        /// <summary>
        /// Builds a new list in process order: Input, then inner nodes in insertion order, then
        /// Output. Lookups, cycle checks and level passes all use this set.
        /// </summary>
        private IEnumerable<IGraphNode> ProcessNodes
        {
            get
            {
                var nodes = new List<IGraphNode>();
                if (Input != null) nodes.Add(Input);
                nodes.AddRange(Nodes);
                if (Output != null) nodes.Add(Output);
                return nodes.AsReadOnly();
            }
        }

        public void setInput(string portID, object value)
        {
            if (Input != null)
            {
                Input.setInput(portID, value);
            }
        }

        public object getOutput(string portID)
        {
            return Output != null ? Output.getOutput(portID) : null;
        }

        /// <summary>
        /// Wraps the bare ID with this graph's ID; the search covers Input and Output as well.
        /// </summary>
        public IGraphNode GetNodeByID(string nodeID)
        {
            return GetNodeByID(new GraphNodeID(ID, nodeID));
        }

        public IGraphNode GetNodeByID(GraphNodeID nodeID)
        {
            return ProcessNodes.FirstOrDefault(c => c.ID.Equals(nodeID));
        }

        /// <summary>
        /// Returns null when either the node or the port on it is missing.
        /// </summary>
        private IGraphNodePort GetPortByID(GraphPortID portId)
        {
            var node = GetNodeByID(portId.NodeID);
            if (node != null)
            {
                return node.Ports.FirstOrDefault(c => c.ID.Equals(portId));
            }
            return null;
        }

        private IEnumerable<IGraphEdge> Edges
        {
            get
            {
                return _edges;
            }
        }

        /// <summary>
        /// Picks the edges leaving the node, whose values the node pushes on after it processes.
        /// </summary>
        private IEnumerable<IGraphEdge> GetOutputEdges(GraphNodeID nodeID)
        {
            return Edges.Where(e => e.Output.Parent.ID.Equals(nodeID));
        }

        private IEnumerable<IGraphEdge> GetInputEdges(GraphNodeID nodeID)
        {
            return Edges.Where(e => e.Input.Parent.ID.Equals(nodeID));
        }

        /// <summary>
        /// Direction matters here: the first argument must be the edge's source port, which is why
        /// RemoveConnection tries both orders.
        /// </summary>
        private IGraphEdge GetEdge(GraphPortID outputPort, GraphPortID inputPort)
        {
            return Edges.Where(c => c.Output.ID.Equals(outputPort)).FirstOrDefault(c => c.Input.ID.Equals(inputPort));
        }

        public string ID { get { return id; } }

        /// <summary>
        /// For ID g1 this gives /Graph/g1.
        /// </summary>
        public string FQN { get { return "/Graph/" + ID; } }

        public GraphMetadata Metadata
        {
            get
            {
                GraphMetadata graph;
                lock (_nodes)
                    lock (_edges)
                        graph = new GraphMetadata(ID, Input.Metadata, Output.Metadata, Nodes.Select(c => c.Metadata), Edges.Select(c => c.Metadata));

                return graph;
            }
        }

        public bool IsDirty
        {
            get
            {
                if (Output == null || Input == null) return false;
                return ProcessNodes.Any(c => c.IsDirty);
            }
        }

        /// <summary>
        /// Requires both ends; otherwise nothing runs.
        /// </summary>
        public void process(GraphProcessContext context)
        {
            if (Input == null || Output == null) return;

            IEnumerable<IGraphNode> nodes;
            NodeProcessContext nodeContext; 
            lock (_nodes)
                lock (_edges)
                {
                    int processDeep = 0;
                    // processDeep is captured by the lambda, and nodes is a lazy query over one
                    // snapshot of ProcessNodes. Each processDeep++ therefore makes the next while
                    // test and foreach see the next level.
                    nodes = ProcessNodes.Where(c => c.Level == processDeep);
                    nodeContext = new NodeProcessContext();
                    // Stops at the first level with no nodes. Example: edges Input→A, Input→B, A→B
                    // and B→Output give A level 1, B level 2 and Output level 3, so B runs after
                    // both A and Input have pushed to it. Nodes not reachable from Input keep
                    // level -1 and never run.
                    while (nodes.Any())
                    {
                        foreach (var node in nodes)
                        {
                            node.process(nodeContext);
                        }
                        // Values are pushed only after every node of this level has processed.
                        // Targets always sit at higher levels and read the values on a later pass.
                        foreach (var node in nodes)
                        {
                            foreach (var edge in GetOutputEdges(node.ID))
                            {
                                var value = node.getOutput(edge.Output.ID.PortID);
                                var target = GetNodeByID(edge.Input.Parent.ID);
                                target.setInput(edge.Input.ID.PortID, value);
                            }
                        }
                        processDeep++;
                    }
                }
        }

        /// <summary>
        /// A node already listed, as judged by List.Contains, is rejected with false. Levels are
        /// not recomputed here; that happens only when a connection or an end changes.
        /// </summary>
        public bool AddNode(IGraphNode node)
        {
            lock (_nodes)
            {
                if (!_nodes.Contains(node))
                {
                    _nodes.Add(node);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Input and Output can be found by this lookup, but they are not in _nodes, so the second
        /// overload returns false for them.
        /// </summary>
        public bool RemoveNode(string id)
        {
            IGraphNode node = GetNodeByID(new GraphNodeID(ID, id));
            return node != null && RemoveNode(node);
        }

        public bool RemoveNode(IGraphNode node)
        {
            lock (_nodes)
                lock (_edges)
                {
                    if (_nodes.Contains(node))
                    {
                        // Make sure no connections are made to this node! They go while the node
                        // is still listed, so both ends can be told.
                        var toRemove = _edges.Where(c => c.Input.Parent.ID.Equals(node.ID) ||
                                                         c.Output.Parent.ID.Equals(node.ID)).ToList();
                        // Each removal recomputes levels and notifies both nodes of the edge.
                        foreach (var edge in toRemove)
                        {
                            RemoveEdge(edge);
                        }
                    }
                    // Returns false when the node was not listed, and no edges are touched in that
                    // case.
                    return _nodes.Remove(node);
                } 
        }

        /// <summary>
        /// Checks if it is possible to connect these ports without creating a data cycle
        /// </summary>
        public bool IsConnectionPossible(GraphPortID portA, GraphPortID portB)
        {
            lock (_nodes)
                lock (_edges)
                {
                    var port1 = GetPortByID(portA);
                    var port2 = GetPortByID(portB);

                    IGraphNodePort input, output;

                    // Both ports must exist, have known direction and type, and fit together; see
                    // GetInputOutput.
                    if (!GetInputOutput(port1, port2, out input, out output))
                    {
                        return false;
                    }

                    // An identical edge already present makes the pair impossible, so duplicate
                    // edges are never added.
                    var oldEdge = GetEdge(output.ID, input.ID);
                    if (oldEdge != null) return false;

                    // A throwaway candidate edge whose random ID is never stored.
                    IGraphEdge edge = new GraphEdge(new GraphEdgeID(ID, Guid.NewGuid().ToString()), input, output);

                    // Tests the edge set as it would be after the link. Example: linking a node's
                    // output to its own input makes the node its own child, which the search meets
                    // while it is still grey, so the link is refused. Keeping edges acyclic is
                    // what lets the recursive level pass terminate.
                    if (HasCycle(ProcessNodes, Edges.Append(edge)))
                    {
                        return false;
                    }
                    return true;
                }
        }

        public bool AddConnection(GraphPortID portA, GraphPortID portB)
        {
            lock (_nodes)
                lock (_edges)
                {
                    // The check and the insertion run under the same locks, re-entered inside
                    // IsConnectionPossible, so no other edge can be added in between.
                    if (IsConnectionPossible(portA, portB))
                    {
                        var port1 = GetPortByID(portA);
                        var port2 = GetPortByID(portB);
                        IGraphNodePort input, output;
                        GetInputOutput(port1, port2, out input, out output);
                        // A new edge is built because the candidate from the check is not
                        // returned.
                        IGraphEdge edge = new GraphEdge(new GraphEdgeID(ID, Guid.NewGuid().ToString()), input, output);
                        _edges.Add(edge);
                        ReassignNodeLevels();
                        // Each node is told about the port the caller named, whichever role that
                        // port took.
                        GetNodeByID(portA.NodeID).PortConnected(portA.PortID);
                        GetNodeByID(portB.NodeID).PortConnected(portB.PortID);
                        return true;
                    }
                    return false;
                }
        }

        /// <summary>
        /// Sorts the two ports into source (output) and target (input) and returns false when they
        /// cannot be linked. The out values are meaningful only when it returns true.
        /// </summary>
        private bool GetInputOutput(IGraphNodePort port1, IGraphNodePort port2, out IGraphNodePort input, out IGraphNodePort output)
        {
            input = null;
            output = null;
            if (port1 == null || port2 == null) return false;
            // Check for ports of unknown direction or type!
            if (port1.IO == EGraphPort.UNKNOWN || port2.IO == EGraphPort.UNKNOWN ||
                port1.Type == EGraphIOType.UNKNOWN || port2.Type == EGraphIOType.UNKNOWN) return false;

            bool isConnectable = false;

            // Check if we can connect those two
            //   Same type isn't connectable
            if (port1.IO == port2.IO)
            {
                // Unless its an IO node... (the first port is the source, as for the other pairs)
                if (port1.IO == EGraphPort.IO)
                {
                    output = port1;
                    input = port2;
                    isConnectable = true;
                }
                else
                {
                    return false;
                }
            }
            if (!isConnectable)
            {
                // ... or one of them is an IO node...
                switch (port1.IO)
                {
                    case EGraphPort.INPUT:
                        input = port1;
                        output = port2;
                        isConnectable = true;
                        break;
                    case EGraphPort.OUTPUT:
                        output = port1;
                        input = port2;
                        isConnectable = true;
                        break;
                    case EGraphPort.IO:
                        switch (port2.IO)
                        {
                            case EGraphPort.INPUT:
                                input = port2;
                                output = port1;
                                isConnectable = true;
                                break;
                            case EGraphPort.OUTPUT:
                                output = port2;
                                input = port1;
                                isConnectable = true;
                                break;
                        }
                        break;
                }
            }

            if (isConnectable)
            {
                // ... and the types are mathching
                if (output.Type != input.Type && input.Type != EGraphIOType.RAW)
                {
                    isConnectable = false;
                }
            }
            return isConnectable;
        }

        /// <summary>
        /// No matter how the nodes are connected, this method will remove the connection
        /// </summary>
        public bool RemoveConnection(GraphPortID portA, GraphPortID portB)
        {
            lock (_nodes)
                lock (_edges)
                {
                    // Tries the pair as source→target first, then reversed.
                    var result = GetEdge(portA, portB);
                    if (result == null)
                        result = GetEdge(portB, portA);

                    if (result != null)
                    {
                        return RemoveEdge(result);
                    }
                    return false;
                }
        }

        /// <summary>
        /// Called from RemoveNode and RemoveConnection, which already hold both locks. Both end
        /// nodes must still be findable, because the notifications use GetNodeByID without null
        /// checks.
        /// </summary>
        private bool RemoveEdge(IGraphEdge e)
        {
            lock (_edges)
            {
                if (_edges.Remove(e))
                {
                    ReassignNodeLevels();
                    GetNodeByID(e.Input.ID.NodeID)
                        .PortDisconnected(e.Input.ID.PortID);
                    GetNodeByID(e.Output.ID.NodeID)
                        .PortDisconnected(e.Output.ID.PortID);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs both ends; with either one missing, the old levels stay.
        /// </summary>
        private void ReassignNodeLevels()
        {
            if (Input != null && Output != null)
            {
                ReassignNodeLevels(Input, ProcessNodes, Edges);
            }
        }

        /// <summary>
        /// parts is a split path, and pointer is the index of the next unread segment. Example:
        /// with pointer at a "Node" segment followed by "n1", node n1 continues the lookup at
        /// pointer + 2. "Node" as the last segment yields a read-only copy of all inner nodes.
        /// Unknown segments or node IDs give null.
        /// </summary>
        public object lookupGraph(string[] parts, int pointer)
        {
            if (parts.Length == pointer) return this;
            if (parts[pointer].EqualsIgnoreCase("Node"))
            {
                if (parts.Length == pointer + 1) return Nodes.ToList().AsReadOnly();
                var node = GetNodeByID(parts[pointer + 1]);
                if (node != null) return node.lookupGraphNode(parts, pointer + 2);
            }
            return null;
        }

        #region Implementation of IGraphResource

        public event PropertyChangedEvent PropertyChanged;

        public event EventHandler Disposed;
        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// An explicit implementation, so it is reachable only through an IDisposable reference.
        /// Nodes holds only inner nodes, so the two ends are not disposed here.
        /// </summary>
        void IDisposable.Dispose()
        {
            foreach (var node in Nodes)
            {
                node.Dispose();
            }
            _disposed = true;
            OnDisposed();
        }

        protected virtual void OnDisposed()
        {
            if (Disposed != null) Disposed(this, EventArgs.Empty);
        }

        #endregion


        /// <summary>
        /// A three-colour depth-first search. Grey marks nodes on the current path, so reaching a
        /// grey node means a cycle. The lazy Where re-reads marks, so roots already finished by an
        /// earlier search are skipped. ToDictionary needs unique node IDs.
        /// </summary>
        private static bool HasCycle(IEnumerable<IGraphNode> nodes, IEnumerable<IGraphEdge> edges)
        {
            var marks = nodes.ToDictionary(c => c.ID, c => 0); // 0 = white, 1 = grey, 2 = black
            foreach (var node in nodes.Where(c => marks[c.ID] != 2))
            {
                if (HasCycle(node, nodes, edges, marks)) return true;
            }
            return false;
        }

        private static bool HasCycle(IGraphNode node, IEnumerable<IGraphNode> nodes, IEnumerable<IGraphEdge> edges, Dictionary<GraphNodeID, int> marks)
        {
            if (marks[node.ID] == 1)
            {
                return true;
            }
            marks[node.ID] = 1;
            foreach (var child in GetChildNodes(node, nodes, edges).Where(c => marks[c.ID] != 2))
            {
                if (HasCycle(child, nodes, edges, marks)) return true;
            }
            // Black nodes are fully explored and known to be cycle-free, so later searches skip
            // them.
            marks[node.ID] = 2;
            return false;
        }

        /// <summary>
        /// Resets every level to -1, so nodes no longer reachable from start count as unreached,
        /// then walks from start at level 0.
        /// </summary>
        private static void ReassignNodeLevels(IGraphNode start, IEnumerable<IGraphNode> nodes, IEnumerable<IGraphEdge> edges)
        {
            foreach (var node in nodes)
            {
                node.Level = -1;
            }
            ReassignNodeLevels(start, 0, nodes, edges);
        }

        private static void ReassignNodeLevels(IGraphNode n, int deep, IEnumerable<IGraphNode> nodes, IEnumerable<IGraphEdge> edges)
        {
            // Math.Max keeps the longest path. Every path is walked, so a node reached first at
            // depth 1 and later at depth 2 ends at 2. The walk has no visited set and ends only
            // because edges are kept acyclic.
            n.Level = Math.Max(n.Level, deep);
            foreach (var node in GetChildNodes(n, nodes, edges))
            {
                ReassignNodeLevels(node, deep + 1, nodes, edges);
            }
        }

        private static ReadOnlyCollection<IGraphNode> GetChildNodes(IGraphNode node, IEnumerable<IGraphNode> nodes,
                                                                        IEnumerable<IGraphEdge> edges)
        {
            // Children are the nodes fed by an edge leaving node. Each child appears once, even
            // with several edges, and in the order of nodes.
            return nodes.Where(c => edges.Any(e => e.Output.Parent.ID.Equals(node.ID) && e.Input.Parent.ID.Equals(c.ID)))
                .ToList().AsReadOnly();
        }

        #region Implementation of IGraphResource

        public bool IsDisposed
        {
            get
            {
                return _disposed;
            }
        }

        #endregion
    }
}
