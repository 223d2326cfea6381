/*
 * Sealed per-node processing context passed to process; it holds no state.
 */
using LumosLIB.Kernel.FilterGraph.Graph;

namespace LumosLIB.Kernel.FilterGraph.Nodes
{
	public sealed class NodeProcessContext
	{
		public NodeProcessContext()
		{
			
		}
	}
}
