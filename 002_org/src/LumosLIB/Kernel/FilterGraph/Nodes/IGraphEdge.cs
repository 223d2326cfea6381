/*
 * Declares a connection between two node ports, with its own ID and metadata.
 */
namespace LumosLIB.Kernel.FilterGraph.Nodes
{
	public interface IGraphEdge
	{
		GraphEdgeID ID { get; }

		GraphEdgeMetadata Metadata { get; }

		IGraphNodePort Input { get; }

		IGraphNodePort Output { get; }
	}
}
