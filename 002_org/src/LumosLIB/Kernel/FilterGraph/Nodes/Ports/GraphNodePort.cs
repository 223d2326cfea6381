/*
 * Concrete port with no behaviour of its own; all of its state comes from AbstractGraphNodePort.
 */
namespace LumosLIB.Kernel.FilterGraph.Nodes.Ports
{
	/// <summary>
	/// Ist ein Wert
	/// </summary>
	public class GraphNodePort : AbstractGraphNodePort {
		
		public GraphNodePort(GraphPortID id, IGraphNode parent, EGraphPort port, EGraphIOType type) : base(id, parent, port, type) {
		}
	}
}
