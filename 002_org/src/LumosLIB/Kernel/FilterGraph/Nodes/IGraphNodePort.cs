/*
 * Declares one node port, giving its owning node, direction, data type and current value.
 */
using System;

namespace LumosLIB.Kernel.FilterGraph.Nodes
{
	public interface IGraphNodePort
	{
		GraphPortID ID { get; }

		IGraphNode Parent { get; }

		GraphPortMetadata Metadata { get; }

		EGraphPort IO { get; }

		EGraphIOType Type { get; }

		object Value { get; set; }
	}
}
