/*
 * Graph node that turns a RAW input into a flat double array. A double[] passes through unchanged.
 * An object[] is converted element by element and the results are concatenated. A value that
 * LumosTools.IsNumeric accepts becomes a one-element array. If nothing converts, nothing is
 * written to the output port.
 */
using System;
using System.Linq;
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Kernel.FilterGraph.Nodes.Ports;
using LumosLIB.Kernel.FilterGraph;
using LumosLIB.Tools;

namespace LumosLIB.Kernel.FilterGraph.Nodes.Worker
{
	/// <summary>
	/// Konvertiert irgendetwas in ein double Array
	/// </summary>
	public class Convert2DoubleArray : AbstractGraphNode
	{
		private const String INPUT_PORT_ID = "{F298A5C8-E4C9-4d65-AEC3-8D1F79567A47}";
		private const String OUTPUT_PORT_ID = "{510175BD-5E9D-4069-B92F-ECD1B53EA937}";
		
		#region IGraphNode
		public Convert2DoubleArray( GraphNodeID id ) : base(id, "Convert2DoubleArray") {
			this.AddPort( new GraphNodePort( new GraphPortID( this.ID, INPUT_PORT_ID), this, EGraphPort.INPUT, EGraphIOType.RAW));
			this.AddPort( new GraphNodePort( new GraphPortID( this.ID, OUTPUT_PORT_ID), this, EGraphPort.OUTPUT, EGraphIOType.DOUBLE_ARRAY));
		}
		#endregion
		
				
		#region implemented abstract members of AbstractGraphNode
		protected override void processInternal (NodeProcessContext context)
		{
			base.processInternal (context);
			
			var value = this.ReadFromInput (INPUT_PORT_ID);
			
			var result = ConvertToDoubleArray(value);
			
			// For input that gives null, no write happens in this cycle.
			if (null != result) {
				this.WriteToOutput (OUTPUT_PORT_ID, result);
			}
		}
		#endregion
		
		
		#region IGraphNode implementation
		public override bool IsReversable {
			get {
				return true;
			}
		}
		#endregion
		
		
		
		private double[] ConvertToDoubleArray( object value ) {
			
			// The same array instance is passed on, not a copy.
			if( value is double[] ) {
				//leicht :)
				return (double[]) value;
			}
			
			// Recursion handles nested arrays. For example, {new double[]{1}, new double[]{2.5,
			// 3}} yields [1, 2.5, 3]. Elements that convert to null are dropped by NotNull before
			// flattening.
			if( value is object[] )
			{
				//ahh Array mit Werten, bisschen schippen ...
				 return ((object[])value)
					.Select( c => ConvertToDoubleArray(c))
					.NotNull()
				 	.SelectMany( c => c )
					 .ToArray();
			}
			
			if( LumosTools.IsNumeric( value )) {
				return new double[] { Convert.ToDouble(value) };
			}
			
			return null;
		}
	}
}
