/*
 * Graph node that applies hysteresis to a double array, element by element. An element switches to
 * OnValue once it reaches HighThreshold, and back to OffValue only once it falls to LowThreshold.
 * The four double parameters expose the thresholds and the output levels through the node
 * parameter API. After each call, processInternal keeps a bool per element recording whether it
 * was on. On the next call, that state decides which threshold each element is tested against.
 */
using System.Collections.Generic;
using System.Linq;
using LumosLIB.Kernel.FilterGraph.Nodes.Ports;
using LumosLIB.Tools;

namespace LumosLIB.Kernel.FilterGraph.Nodes.Worker
{
	public class Schmitttrigger : AbstractGraphNode
	{
		private const string INPUT_PORT_ID = "{D28E66DD-E280-4C2D-B4A5-E14B393E83B9}";
		private const string OUTPUT_PORT_ID = "{CB6A55BD-316B-409D-AE3E-6E51FEE790DA}";

		private const string P_HIGHTHRESHOLD = "High Threshold";
		private const string P_LOWTHRESHOLD = "Low Threshold";
		private const string P_ONVALUE = "On Value";
		private const string P_OFFVALUE = "Off Value";
		
		public Schmitttrigger(GraphNodeID id)
			: base(id, "Schmitt trigger")
		{
			AddPort(new GraphNodePort(new GraphPortID(ID, INPUT_PORT_ID), this, EGraphPort.INPUT, EGraphIOType.DOUBLE_ARRAY));
			AddPort(new GraphNodePort(new GraphPortID(ID, OUTPUT_PORT_ID), this, EGraphPort.OUTPUT, EGraphIOType.DOUBLE_ARRAY));
			// The defaults leave a 0.1-wide dead band around 0.5, and all four lie inside the 0 to
			// 1 range that testParameterInternal accepts.
			HighThreshold = 0.55;
			LowThreshold = 0.45;
			OnValue = 1;
			OffValue = 0;
		}

		public override bool IsReversable
		{
			get { return false; }
		}
		
		public double HighThreshold { get; set; }
		public double LowThreshold { get; set; }
		public double OnValue { get; set; }
		public double OffValue { get; set; }
		
		protected override IEnumerable<GraphNodeParameter> ParametersInternal
		{
			get
			{
				yield return new GraphNodeParameter(P_HIGHTHRESHOLD, typeof(double));
				yield return new GraphNodeParameter(P_LOWTHRESHOLD, typeof(double));
				yield return new GraphNodeParameter(P_ONVALUE, typeof(double));
				yield return new GraphNodeParameter(P_OFFVALUE, typeof(double));
			}
		}

		protected override object getParameterInternal(GraphNodeParameter parameter)
		{
			switch (parameter.Name)
			{
				case P_HIGHTHRESHOLD:
					return HighThreshold;
				case P_LOWTHRESHOLD:
					return LowThreshold;
				case P_ONVALUE:
					return OnValue;
				case P_OFFVALUE:
					return OffValue;
			}
			return base.getParameterInternal(parameter);
		}

		/// <summary>
		/// A value that is not a boxed double makes the cast throw InvalidCastException. Type and
		/// range are checked only in testParameterInternal. Unknown names go to the base class.
		/// </summary>
		protected override bool setParameterInternal(GraphNodeParameter parameter, object value)
		{
			switch (parameter.Name)
			{
				case P_HIGHTHRESHOLD:
					HighThreshold = (double)value;
					return true;
				case P_LOWTHRESHOLD:
					LowThreshold = (double)value;
					return true;
				case P_ONVALUE:
					OnValue = (double)value;
					return true;
				case P_OFFVALUE:
					OffValue = (double)value;
					return true;
			}
			return base.setParameterInternal(parameter, value);
		}

		protected override bool testParameterInternal(GraphNodeParameter parameter, object value)
		{
			switch (parameter.Name)
			{
				case P_HIGHTHRESHOLD:
				case P_LOWTHRESHOLD:
				case P_ONVALUE:
				case P_OFFVALUE:
					// Only boxed doubles between 0 and 1 pass. A boxed int such as 1 fails the
					// type test even though its value is in range.
					return value is double && ((double)value).Between(0.0, 1.0);
			}
			return base.testParameterInternal(parameter, value);
		}


		protected override void processInternal(NodeProcessContext context)
		{
			base.processInternal(context);

			var value = ReadFromInput(INPUT_PORT_ID);
			// Any input that is not a double[], null included, stops processing with
			// GraphProcessingException.
			if (!(value is double[]))
				throw new GraphProcessingException("Expected double[]!", this);
			
			var values = ((double[])value);

			double[] output;
			// On the first call there is no history, so the else branch tests only HighThreshold.
			// With the defaults, 0.5 gives OffValue and 0.6 gives OnValue.
			if (lastOutput != null)
			{
				// State is kept per index, so the element count must not change between calls.
				// Going from 3 elements to 4 throws.
				if (values.Length != lastOutput.Length)
					throw new GraphProcessingException("Input length differs from last input", this);
				
				output = new double[values.Length];
				for (int i = 0; i < values.Length; i++)
				{
					var wasOn = lastOutput[i];
					var val = values[i];
					// Example with the defaults: an element that was on stays on at 0.5 and turns
					// off only at 0.45 or below. An element that was off needs 0.55 or above to
					// turn on.
					if (wasOn)
						output[i] = val <= LowThreshold ? OffValue : OnValue;
					else
						output[i] = val >= HighThreshold ? OnValue : OffValue;
				}
			}
			else
				output = values.Select(c => c >= HighThreshold ? OnValue : OffValue).ToArray();

			WriteToOutput(OUTPUT_PORT_ID, output);
			// Each element is recorded as on when its output equals OnValue. If OnValue and
			// OffValue are set equal, every element counts as on on the next call.
			lastOutput = output.Select(c => c == OnValue).ToArray();
		}

		/// <summary>
		/// Per-element on state from the previous call. It is null until the first call reaches the
		/// end of processInternal.
		/// </summary>
		private bool[] lastOutput;
	}
}
