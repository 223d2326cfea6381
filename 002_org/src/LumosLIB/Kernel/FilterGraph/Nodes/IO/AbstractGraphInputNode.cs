/*
 * Base for nodes that bring values into the graph. It accepts only ports whose direction is
 * EGraphPort.IO. AddInput creates such ports, and getOutput returns the value read from the input
 * port with the same ID.
 */
using System;
using LumosLIB.Kernel.FilterGraph.Nodes.Ports;

namespace LumosLIB.Kernel.FilterGraph.Nodes.IO
{
	public abstract class AbstractGraphInputNode : AbstractGraphNode, IGraphInputNode
	{
		protected AbstractGraphInputNode( GraphNodeID id, string type ) : base(id, type)
		{
			
		}

		#region implemented abstract members of AbstractGraphNode

		/// <summary>
		/// Every port passes this check, including ports a subclass adds directly. Any other
		/// direction throws before the base class registers the port.
		/// </summary>
		protected override void  AddPort (IGraphNodePort port)
		{
			if( port.IO != EGraphPort.IO ) {
				throw new ArgumentException("InputNode can only have IO Ports!");
			}
			base.AddPort (port);
		}
		#endregion
		
		public void AddInput( EGraphIOType type, string inputId ) {
			var ioId = new GraphPortID(this.ID, inputId);
			this.AddPort( new GraphNodePort( ioId, this, EGraphPort.IO, type ) );
		}

        public override object getOutput(string portId)
        {
            return this.ReadFromInput(portId);
        }
	}
}
