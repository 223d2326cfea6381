/*
 * Concrete graph output node named "GenericOutputNode" that reports itself as reversable;
 * everything else comes from AbstractGraphOutputNode.
 */
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Kernel.FilterGraph.Nodes.Ports;

namespace LumosLIB.Kernel.FilterGraph.Nodes.IO
{
	public class GenericOutputNode : AbstractGraphOutputNode
	{
		public GenericOutputNode(GraphNodeID id)
			: base(id, "GenericOutputNode")
		{
		}

		public override bool IsReversable
		{
			get { return true; }
		}
		
	}
}
