/*
 * Exception raised when graph processing fails. It carries the affected node in the public Node
 * field, which each constructor sets from its node argument, null included.
 */
using System;
using LumosLIB.Kernel.FilterGraph.Nodes;

namespace LumosLIB.Kernel.FilterGraph
{
	public class GraphProcessingException : Exception
	{
		public readonly IGraphNode Node;
		
		/// <summary>
		/// No message is passed on, so Message is the default text of Exception.
		/// </summary>
		public GraphProcessingException(IGraphNode node)
		{
			this.Node = node;
		}
		public GraphProcessingException( String message, IGraphNode node ) : base( message )
		{
			this.Node = node;
		}
		
		public GraphProcessingException( String message, Exception innerException, IGraphNode node ) : base( message, innerException)
		{
			this.Node = node;
		}
	}
}
