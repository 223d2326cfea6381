/*
 * Converts a raw input value to a single double and writes it to its only output port. It accepts
 * a double array (first element), an object array (first element that converts) or a numeric
 * value.
 */
using System;
using LumosLIB.Kernel.FilterGraph.Nodes.Ports;
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Tools;
using System.Linq;

namespace LumosLIB.Kernel.FilterGraph.Nodes.Worker {
    public class Convert2Double : AbstractGraphNode {

        /// <summary>
        /// Each node uses the same fixed port IDs; GraphPortID pairs them with the node's own ID to
        /// tell nodes apart.
        /// </summary>
        private const String INPUT_PORT_ID = "{49861B88-B166-492b-AB81-E1F94285DFFB}";
        private const String OUTPUT_PORT_ID = "{6688BDE4-AB63-4a65-8CD3-095C618E1F1A}";

        public Convert2Double(GraphNodeID id) : base(id, "Convert2Double") {

            AddPort(new GraphNodePort(new GraphPortID(ID, INPUT_PORT_ID), this, EGraphPort.INPUT, EGraphIOType.RAW));
            AddPort(new GraphNodePort(new GraphPortID(ID, OUTPUT_PORT_ID), this, EGraphPort.OUTPUT, EGraphIOType.RAW));
        }

        public override bool IsReversable {
            get { return true; }
        }

        protected override void processInternal(NodeProcessContext context) {
            base.processInternal(context);
            var value = ReadFromInput(INPUT_PORT_ID);
            var converted = ConvertToDouble(value);

            // When no conversion is possible, nothing is written and the output port keeps its
            // previous value.
            if (converted != null) {
                WriteToOutput(OUTPUT_PORT_ID, converted.Value);
            }
        }

        private Double? ConvertToDouble(Object value) {
            if (value is Double[]) {
                var v = (Double[])value;
                // An empty double array does not return here and falls through to the later
                // checks.
                if (v.Length > 0)
                    return v[0];
            }
            if (value is object[]) {
                var v = (object[])value;
                // Select is lazy, so conversion stops at the first element that converts. For
                // example, {new double[]{2.5}, 7} gives 2.5.
                return v.Select(c => ConvertToDouble(c)).FirstOrDefault(c => c != null);
            }
            if (LumosTools.IsNumeric(value)) {
                return Convert.ToDouble(value);
            }
            return null;
        }
    }
}
