/*
 * Checks filter graphs, both through the GraphManager singleton and as a bare Graph. Helpers
 * create a node of a named type in a graph, pick a node's only input or output port, and run one
 * value through a graph's "in" input to its "out" output. Graphs created through the manager are
 * deleted in finally blocks so that later tests don't see them.
 */
using System.Linq;
using LumosLIB.Kernel.FilterGraph.Graph;
using LumosLIB.Kernel.FilterGraph.Nodes;
using org.symefen.lumos.Kernel.Input.Graph;
using Xunit;

namespace Kernel.Tests.Input
{
    public class FilterGraphTests
    {
        private static GraphManager Manager => GraphManager.getInstance();

        private static IGraphNode NewNode(IGraph g, string id, string type)
        {
            // The node type must be listed exactly once among the manager's available nodes.
            Assert.True(Manager.createNewNodeInGraph(g.ID, id, Manager.AvailableNodes.Single(c => c.Type == type)));
            return Manager.GetGraphNodeByID(g.ID, id);
        }

        /// <summary>
        /// Single throws if the node has more than one port in that direction, so this helper suits
        /// only nodes with one input and one output.
        /// </summary>
        private static GraphPortID Port(IGraphNode node, EGraphPort io) => node.Ports.Single(c => c.IO == io).ID;

        private static object Run(IGraph g, object value)
        {
            g.setInput("in", value);
            // Processing runs with an empty context, and the output is read only after processing.
            g.process(GraphProcessContext.EMPTY);
            return g.getOutput("out");
        }

        [Fact]
        public void GraphBuiltByHandProcessesValuesAndRefusesCyclesAndMismatches()
        {
            using (new KernelRun())
            {
                var g = Manager.createNewGraph();
                try
                {
                    g.Input.AddInput(EGraphIOType.RAW, "in");
                    g.Output.AddOutput(EGraphIOType.RAW, "out");
                    // The chain runs input, then double array, then binary switcher, then double,
                    // then output.
                    var array = NewNode(g, "array", "Convert2DoubleArray");
                    var switcher = NewNode(g, "switch", "BinarySwitcher");
                    var toDouble = NewNode(g, "double", "Convert2Double");
                    Assert.True(Manager.createConnection(g.Input.Ports.Single().ID, Port(array, EGraphPort.INPUT)));
                    Assert.True(Manager.createConnection(Port(array, EGraphPort.OUTPUT), Port(switcher, EGraphPort.INPUT)));
                    Assert.True(Manager.createConnection(Port(switcher, EGraphPort.OUTPUT), Port(toDouble, EGraphPort.INPUT)));
                    Assert.True(Manager.createConnection(Port(toDouble, EGraphPort.OUTPUT), g.Output.Ports.Single().ID));

                    var border = Manager.getParameters(switcher.ID).Single(c => c.Name == "Switch Boarder");
                    // A border of 1.5 fails the parameter test, while 0.7 is accepted.
                    Assert.False(Manager.testParameter(switcher.ID, border, 1.5));
                    Assert.True(Manager.setParameter(switcher.ID, border, 0.7));
                    // With a border of 0.7, an input of 0.6 gives 0.0 and an input of 0.8 gives
                    // 1.0.
                    Assert.Equal(0.0, Run(g, 0.6));
                    Assert.Equal(1.0, Run(g, 0.8));

                    var schmitt = NewNode(g, "schmitt", "Schmitt trigger");
                    var other = NewNode(g, "schmitt2", "Schmitt trigger");
                    var high = Manager.getParameters(schmitt.ID).Single(c => c.Name == "High Threshold");
                    Manager.setParameter(schmitt.ID, high, 0.9);
                    // Copying from the first Schmitt trigger to the second reports 4 parameters
                    // copied, the changed high threshold among them.
                    Assert.Equal(4, Manager.copyParameters(other.ID, schmitt.ID));
                    Assert.Equal(0.9, Manager.getParameter(other.ID, high));

                    // a RAW output does not fit a double[] input; a loop back is refused
                    Assert.False(Manager.createConnection(Port(toDouble, EGraphPort.OUTPUT), Port(schmitt, EGraphPort.INPUT)));
                    Assert.True(Manager.createConnection(Port(schmitt, EGraphPort.OUTPUT), Port(other, EGraphPort.INPUT)));
                    // schmitt already feeds other, so a connection from other back to schmitt
                    // would close a loop and is refused.
                    Assert.False(Manager.createConnection(Port(other, EGraphPort.OUTPUT), Port(schmitt, EGraphPort.INPUT)));

                    // The lookup path alternates kind and ID: "Node" and the node ID, then
                    // optionally "Port" and the port ID.
                    Assert.Same(switcher, g.lookupGraph(new[] { "Node", "switch" }, 0));
                    var portId = Port(switcher, EGraphPort.OUTPUT).PortID;
                    Assert.Same(switcher.Ports.Single(c => c.IO == EGraphPort.OUTPUT),
                        g.lookupGraph(new[] { "Node", "switch", "Port", portId }, 0));
                    // An unknown node ID gives null rather than an exception.
                    Assert.Null(g.lookupGraph(new[] { "Node", "none" }, 0));

                    Assert.True(Manager.removeConnection(Port(switcher, EGraphPort.OUTPUT), Port(toDouble, EGraphPort.INPUT)));
                    // The connection is already gone, so a second removal reports false.
                    Assert.False(Manager.removeConnection(Port(switcher, EGraphPort.OUTPUT), Port(toDouble, EGraphPort.INPUT)));
                    // a node that still has connections is deleted with them
                    Assert.True(Manager.deleteNodeInGraph(array.ID));
                    Assert.Null(Manager.GetGraphNodeByID(g.ID, "array"));
                }
                finally
                {
                    // The graph lives in the singleton manager, so it is deleted even if an assert
                    // fails.
                    Manager.deleteGraph(g.ID);
                }
            }
        }

        [Fact]
        public void InputWiredStraightToOutputPassesValues()
        {
            // A bare Graph works without the manager or a kernel run.
            var g = new Graph("direct");
            g.Input.AddInput(EGraphIOType.RAW, "in");
            g.Output.AddOutput(EGraphIOType.RAW, "out");
            // The input port connects straight to the output port, with no node in between.
            Assert.True(g.AddConnection(g.Input.Ports.Single().ID, g.Output.Ports.Single().ID));
            // The value passes through unchanged and still as an int.
            Assert.Equal(42, Run(g, 42));
        }

        [Fact]
        public void ConvertersKeepTheirOutputWhenNothingConverts()
        {
            foreach (var type in new[] { "Convert2Double", "Convert2Int" })
            {
                var g = Manager.createNewGraph();
                try
                {
                    g.Input.AddInput(EGraphIOType.RAW, "in");
                    g.Output.AddOutput(EGraphIOType.RAW, "out");
                    var node = NewNode(g, "conv", type);
                    g.AddConnection(g.Input.Ports.Single().ID, Port(node, EGraphPort.INPUT));
                    g.AddConnection(Port(node, EGraphPort.OUTPUT), g.Output.Ports.Single().ID);

                    var first = Run(g, new object[] { "a", 3 });
                    Assert.Equal(3.0, System.Convert.ToDouble(first));
                    // Neither { "a" } nor an empty array converts, and the node then keeps the
                    // output it had before.
                    Assert.Equal(first, Run(g, new object[] { "a" }));
                    Assert.Equal(first, Run(g, new object[0]));
                }
                finally
                {
                    Manager.deleteGraph(g.ID);
                }
            }
        }
    }
}
