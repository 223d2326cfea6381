/*
 * Graph node that, on each process call, writes whatever object its raw input port holds straight
 * to its raw output port.
 */
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Kernel.FilterGraph.Nodes.Ports;

namespace LumosLIB.Kernel.FilterGraph.Nodes.Worker
{
	public class PassThrough : AbstractGraphNode
	{
		public PassThrough(GraphNodeID id) : base(id, "PassThrough")
		{
			// Each port ID pairs this node's id with a fixed per-port key, and processInternal
			// uses that key to address the port.
			AddPort(new GraphNodePort(new GraphPortID(id, INPUT_PORT_ID), this, EGraphPort.INPUT, EGraphIOType.RAW));
			AddPort(new GraphNodePort(new GraphPortID(id, OUTPUT_PORT_ID), this, EGraphPort.OUTPUT, EGraphIOType.RAW));
		}

		private const string INPUT_PORT_ID = "{E1B23A55-3A85-4A71-8299-34962C40BB49}";
		private const string OUTPUT_PORT_ID = "{DEC59F3E-70E7-4F8B-893D-9D7CEC398393}";

		public override bool IsReversable
		{
			get { return true; }
		}

		protected override void processInternal(NodeProcessContext context)
		{
			// No check is made on the value or its type, so null or any object is forwarded as
			// read.
			WriteToOutput(OUTPUT_PORT_ID, ReadFromInput(INPUT_PORT_ID));
		}
	}
}
