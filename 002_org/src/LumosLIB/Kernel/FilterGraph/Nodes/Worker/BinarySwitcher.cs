/*
 * Graph node that thresholds each element of a double array: elements at or above SwitchBoarder
 * become OnValue, and all others become OffValue. It registers one DOUBLE_ARRAY input port and one
 * DOUBLE_ARRAY output port under fixed IDs. It exposes its three numbers as named double
 * parameters, and testing limits each of them to 0..1. Processing reads the input port, rejects
 * anything that is not double[], and writes a new array of the same length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Kernel.FilterGraph.Nodes.Ports;
using LumosLIB.Kernel.FilterGraph;
using System.Collections;
using LumosLIB.Tools;


namespace LumosLIB.Kernel.FilterGraph.Nodes.Worker
{
	/// <summary>
	/// BinarySwitcher, schaut ob der Input >= Switch Boarder ist, dann ON, sonst OFF
	/// </summary>
	public class BinarySwitcher : AbstractGraphNode
	{
		/// <summary>
		/// processInternal reads and writes through these exact strings, so they must match the IDs
		/// given to AddPort in the constructor.
		/// </summary>
		private const String INPUT_PORT_ID = "{A5E1FB52-CC76-432d-BEC7-54D30CB4FE53}";

		private const String OUTPUT_PORT_ID = "{EEBFCBBC-E645-4885-9C64-E50D8E46DFD3}";

		/// <summary>
		/// The get, set and test switches match parameters by these names, so each name must stay
		/// distinct; an unmatched name falls through to the base class.
		/// </summary>
		private const String P_SWITCHBOARDER = "Switch Boarder";

		private const String P_ONVALUE = "On Value";

		private const String P_OFFVALUE = "Off Value";

		#region IGraphNode
		public BinarySwitcher( GraphNodeID id ) : base(id, "BinarySwitcher") {
			this.AddPort( new GraphNodePort( new GraphPortID( this.ID, INPUT_PORT_ID), this, EGraphPort.INPUT, EGraphIOType.DOUBLE_ARRAY));
			this.AddPort( new GraphNodePort( new GraphPortID( this.ID, OUTPUT_PORT_ID), this, EGraphPort.OUTPUT, EGraphIOType.DOUBLE_ARRAY));

			// Defaults: threshold 0.5, on 1, off 0. For example, input [0.2, 0.5, 0.9] becomes [0,
			// 1, 1].
			this.SwitchBoarder = 0.5;
		    OnValue = 1;
            OffValue = 0;
		}
		#endregion

		#region AbstractGraphNode implementation

		protected override IEnumerable<GraphNodeParameter> ParametersInternal
		{
			get {
				yield return new GraphNodeParameter( P_SWITCHBOARDER, typeof(double) );
				yield return new GraphNodeParameter( P_ONVALUE, typeof(double) );
				yield return new GraphNodeParameter( P_OFFVALUE, typeof(double) );
			}
		}

		protected override object getParameterInternal(GraphNodeParameter parameter)
		{
			switch (parameter.Name)
			{
				case P_SWITCHBOARDER:
					return SwitchBoarder;
				case P_ONVALUE:
					return OnValue;
				case P_OFFVALUE:
					return OffValue;
				default:
					return base.getParameterInternal(parameter);
			}
		}

		protected override bool setParameterInternal(GraphNodeParameter parameter, object value)
		{
			switch (parameter.Name)
			{
				case P_SWITCHBOARDER:
					// Unboxing: a value that is not a boxed double throws InvalidCastException
					// here.
					SwitchBoarder = (double) value;
					return true;
				case P_ONVALUE:
					OnValue = (double)value;
					return true;
				case P_OFFVALUE:
					OffValue = (double)value;
					return true;
				default:
					return base.setParameterInternal(parameter, value);
			}
		}

		protected override bool testParameterInternal(GraphNodeParameter parameter, object value)
		{
			switch (parameter.Name)
			{
				case P_SWITCHBOARDER:
				case P_ONVALUE:
				case P_OFFVALUE:
					// All three parameters share one rule: the value must be a double and must
					// satisfy Between(0, 1).
					return value is double && ((double) value).Between(0, 1);
				default:
					return base.testParameterInternal(parameter, value);
			}
		}

		protected override void processInternal (NodeProcessContext context)
		{
			base.processInternal (context);

			var value = this.ReadFromInput( INPUT_PORT_ID );

			// A null input or any type other than double[] fails the whole node with an exception
			// that names this node.
			if( !( value is double[]) ) {
				throw new GraphProcessingException("Expected double[]!",this);
			}

			var input = (double[])value;
			// The comparison is >=, so an element exactly equal to the threshold maps to OnValue.
			var result = input.Select(c => (c >= SwitchBoarder)? OnValue : OffValue ).ToArray();

			WriteToOutput( OUTPUT_PORT_ID, result);
		}

		public override bool IsReversable {
			get {
				return true;
			}
		}

		public double SwitchBoarder { get; set; }

		public double OnValue { get; set; }

		public double OffValue { get; set; }

		#endregion
	}
}
