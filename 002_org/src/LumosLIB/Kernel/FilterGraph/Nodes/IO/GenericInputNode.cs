
/*
 * Generic graph input node, always created under the fixed name "GenericInputNode" and always
 * reported as reversible.
 */
namespace LumosLIB.Kernel.FilterGraph.Nodes.IO
{
    public class GenericInputNode : AbstractGraphInputNode
    {
        public GenericInputNode(GraphNodeID id)
            : base(id, "GenericInputNode")
        {
        }

        public override bool IsReversable
        {
            get
            {
                return true;
            }
        }
    }
}
