/*
 * Declares a graph of nodes joined by port-to-port connections, with one input node and one output
 * node at its boundary. Values enter by input ID through setInput, process runs the graph with a
 * GraphProcessContext, and getOutput reads results by output ID. Nodes can be removed either by
 * object or by ID. A connection can be checked with IsConnectionPossible before it is added.
 */
using System;
using System.Collections.Generic;
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Kernel.FilterGraph.Nodes.IO;
using org.symefen.lumos.Kernel.Naming;

namespace LumosLIB.Kernel.FilterGraph.Graph
{
	public interface IGraph : IDisposable, ILookupable
	{
		string ID { get; }

		GraphMetadata Metadata { get; }
		
		IGraphInputNode Input { get; }

		IGraphOutputNode Output { get; }

		bool IsDirty { get; }

		void setInput(string inputId, object value);

		object getOutput(string outputId);

		void process(GraphProcessContext context);

		bool AddNode(IGraphNode node);

		bool RemoveNode(IGraphNode node);

		bool RemoveNode(string nodeId);

		IEnumerable<IGraphNode> Nodes { get; }

		bool IsConnectionPossible(GraphPortID portA, GraphPortID portB);

		bool AddConnection(GraphPortID portA, GraphPortID portB);

		bool RemoveConnection(GraphPortID portA, GraphPortID portB);

		object lookupGraph(string[] parts, int p);
	}
}
