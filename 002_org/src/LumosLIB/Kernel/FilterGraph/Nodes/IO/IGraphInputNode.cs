/*
 * Declares a graph input node that can add typed input ports by ID.
 */
using System;
using org.symefen.lumos.Kernel.Naming;

namespace LumosLIB.Kernel.FilterGraph.Nodes.IO
{
	public interface IGraphInputNode : IGraphNode, ILookupable, IDisposable
	{
		void AddInput(EGraphIOType type, string portId);
	}
}
