/*
 * Graph node that turns whatever arrives on its raw input port into an int and writes that to its
 * raw output port. processInternal reads the input and hands it to ConvertToInt. It writes only
 * when a value comes back, so input that cannot be converted produces no write at all.
 */
using System;
using System.Linq;
using LumosLIB.Kernel.FilterGraph.Nodes.Ports;
using LumosLIB.Tools;

namespace LumosLIB.Kernel.FilterGraph.Nodes.Worker
{
	public class Convert2Int : AbstractGraphNode
	{
		private const string INPUT_PORT_ID = "{93772B3B-CCED-496b-B43F-5D7E7B1C0B30}";
		private const string OUTPUT_PORT_ID = "{101B01EF-BF12-4a3b-8566-E377FDA7C5E7}";

		public Convert2Int(GraphNodeID id)
			: base(id, "Convert2Int")
		{
			AddPort(new GraphNodePort(new GraphPortID(ID, INPUT_PORT_ID), this, EGraphPort.INPUT, EGraphIOType.RAW));
			AddPort(new GraphNodePort(new GraphPortID(ID, OUTPUT_PORT_ID), this, EGraphPort.OUTPUT, EGraphIOType.RAW));
		}

		public override bool IsReversable
		{
			get { return true; }
		}

		protected override void processInternal(NodeProcessContext context)
		{
			base.processInternal(context);
			object value = ReadFromInput(INPUT_PORT_ID);
			int? converted = ConvertToInt(value);
			if (converted.HasValue)
				WriteToOutput(OUTPUT_PORT_ID, converted.Value);
		}

		/// <summary>
		/// Works recursively. A double[] uses only its first element, while an empty double[] falls
		/// through to the numeric check. An object[] yields the first element that converts, or
		/// null if none does. A numeric value goes through Convert.ToInt32, which rounds half to
		/// even: 2.5 gives 2 and 3.5 gives 4.
		/// </summary>
		private int? ConvertToInt(object value)
		{
			if (value is double[])
			{
				double[] values = (double[])value;
				if (values.Length > 0)
					return ConvertToInt(values[0]);
			}
			if (value is object[])
			{
				object[] values = (object[])value;
				return values.Select(c => ConvertToInt(c)).FirstOrDefault(c => c != null);
			}
			// Convert.ToInt32 throws OverflowException for numbers outside the int range, such as
			// 3e9.
			if (LumosTools.IsNumeric(value))
				return Convert.ToInt32(value);
			return null;
		}
	}
}
