/*
 * Base for nodes that take values out of the graph. It accepts only EGraphPort.IO ports, and
 * AddOutput creates them. setInput writes the value straight to the output port with the same ID
 * and returns the result of WriteToOutput.
 */
using System;
using LumosLIB.Kernel.FilterGraph.Graph;
using LumosLIB.Kernel.FilterGraph.Nodes.Ports;

namespace LumosLIB.Kernel.FilterGraph.Nodes.IO
{
	public abstract class AbstractGraphOutputNode : AbstractGraphNode, IGraphOutputNode
	{
		protected AbstractGraphOutputNode (GraphNodeID id, string type) : base(id, type)
		{
		}
		
		#region implemented abstract members of AbstractGraphNode
		/// <summary>
		/// A port that is not IO throws ArgumentException and is never added.
		/// </summary>
		protected override void AddPort (IGraphNodePort port)
		{
			if( port.IO != EGraphPort.IO ) {
				throw new ArgumentException("OutputNode can only have IO Ports!");
			}
			base.AddPort (port);
		}
		#endregion
		
		public void AddOutput( EGraphIOType type, string outputId ) {
			var ioId = new GraphPortID(this.ID, outputId);
			this.AddPort( new GraphNodePort( ioId, this, EGraphPort.IO, type ) );
		}
	
		public override bool setInput (string portId, object value)
		{
			return WriteToOutput( portId, value );
		}
	}
}
