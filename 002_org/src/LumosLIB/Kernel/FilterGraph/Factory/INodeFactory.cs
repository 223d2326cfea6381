/*
 * Declares a node factory with its own ID that lists the node kinds it offers and builds nodes
 * either from metadata plus a new ID or from a saved tree item.
 */
using System.Collections.Generic;
using LumosLIB.Kernel.FilterGraph.Nodes;
using org.symefen.lumos.Kernel.Resource;

namespace LumosLIB.Kernel.FilterGraph.Factory
{
	public interface INodeFactory
	{
		string ID { get; }

		IEnumerable<GraphNodeMetadata> AvailableNodes { get; }
		
		IGraphNode createNewInstance(string newId, GraphNodeMetadata m);

		IGraphNode createSavedInstance(ManagedTreeItem item);
	}
}
