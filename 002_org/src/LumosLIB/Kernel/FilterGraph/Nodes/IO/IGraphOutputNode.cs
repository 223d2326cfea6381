/*
 * Declares a graph output node that can add typed output ports by ID.
 */
using System;
using org.symefen.lumos.Kernel.Naming;

namespace LumosLIB.Kernel.FilterGraph.Nodes.IO
{
	public interface IGraphOutputNode : IGraphNode, ILookupable, IDisposable
	{
		void AddOutput(EGraphIOType type, string portId);
	}
}
