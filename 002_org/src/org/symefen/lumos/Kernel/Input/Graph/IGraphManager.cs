/*
 * Declares the service that holds the graphs and edits them by ID. It creates graphs and nodes,
 * deletes nodes, connects and disconnects ports, and reads, sets, tests and copies node
 * parameters. It can also say whether an adapter graph between two input channel types is
 * possible, and build one. Node creation names the graph and node by strings, while the other node
 * operations take a GraphNodeID or GraphPortIDs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LumosLIB.Kernel.FilterGraph.Graph;
using LumosLIB.Kernel.FilterGraph.Nodes;
using org.symefen.lumos.Kernel.Resource;

namespace org.symefen.lumos.Kernel.Input.Graph
{
	public interface IGraphManager
	{
		ReadOnlyCollection<GraphMetadata> Graphs { get; }

		IEnumerable<GraphNodeMetadata> GetAvailableNodes(string graphId);

		IGraph createNewGraph();

		IGraph GetGraphByID(string graphId);

		IGraphNode GetGraphNodeByID(string graphId, string nodeId);
		
		bool createNewNodeInGraph(string graphId, string newNodeID, GraphNodeMetadata meta);

		/// <summary>
		/// Deletion takes only a GraphNodeID; there is no separate graph ID argument as there is in
		/// createNewNodeInGraph.
		/// </summary>
		bool deleteNodeInGraph(GraphNodeID id);

		bool createConnection(GraphPortID portA, GraphPortID portB);

		bool removeConnection(GraphPortID portA, GraphPortID portB);

		IEnumerable<GraphNodeParameter> getParameters(GraphNodeID node);

		object getParameter(GraphNodeID node, GraphNodeParameter parameter);

		bool setParameter(GraphNodeID node, GraphNodeParameter parameter, object value);

		bool testParameter(GraphNodeID node, GraphNodeParameter parameter, object value);

		/// <summary>
		/// Copies all compatible properties from <paramref name="nodeB"/> to <paramref name="nodeA"/>
		/// </summary>
		int copyParameters(GraphNodeID nodeA, GraphNodeID nodeB);

		/// <summary>
		/// Paired with CreateAdapterGraph, which takes the same source and target channel types.
		/// </summary>
		bool CanCreateAdapterGraph(EInputChannelType sourceType, EInputChannelType targetType);

		IGraph CreateAdapterGraph(EInputChannelType sourceType, EInputChannelType targetType);
	}
}
