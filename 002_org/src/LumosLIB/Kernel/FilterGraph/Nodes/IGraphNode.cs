/*
 * Declares one node of a filter graph, which takes values through setInput, computes in process
 * and yields values through getOutput. Parameters are listed, read, written and checked through
 * GraphNodeParameter objects. PortConnected and PortDisconnected receive a port ID when links on
 * that port change.
 */
using System;
using System.Collections.Generic;
using org.symefen.lumos.Kernel.Naming;

namespace LumosLIB.Kernel.FilterGraph.Nodes
{
	public interface IGraphNode : IDisposable, ILookupable
	{
		GraphNodeID ID { get; set; }

		string Type { get; }

		string Name { get; set; }

		bool IsReversable { get; }

		int Level { get; set; }

		GraphNodeMetadata Metadata { get; }

		IEnumerable<IGraphNodePort> Ports { get; }
		bool setInput(string input, object value);
		object getOutput(string output);
		bool IsDirty { get; }
		void process(NodeProcessContext context);

		List<GraphNodeParameter> Parameters { get; }
		object getParameter(GraphNodeParameter parameter);
		bool setParameter(GraphNodeParameter parameter, object value);
		bool testParameter(GraphNodeParameter parameter, object value);

		/// <summary>
		/// Redirects to a child of this node
		/// </summary>
		object lookupGraphNode(string[] parts, int p);

		void PortConnected(string portId);

		void PortDisconnected(string portId);
	}
}
