using System.Collections.Generic;
using System.Linq;
using LumosLIB.Kernel.FilterGraph.Nodes;
using LumosLIB.Kernel.FilterGraph.Nodes.Worker;
using org.symefen.lumos.Kernel.Resource;

namespace LumosLIB.Kernel.FilterGraph.Factory
{
    /// <summary>
    /// Makes the worker nodes of Nodes/Worker. A template's ID is (factory ID, node type); the
    /// graph manager hands createNewInstance a template whose GraphID is the target graph.
    /// </summary>
    public class WorkerNodeFactory : INodeFactory
    {
        private static readonly string[] TYPES =
        {
            "BinarySwitcher", "Schmitt trigger", "Convert2Double", "Convert2DoubleArray", "Convert2Int", "PassThrough"
        };

        public string ID { get { return "WorkerNodeFactory"; } }

        public IEnumerable<GraphNodeMetadata> AvailableNodes
        {
            get { return TYPES.Select(c => new GraphNodeMetadata(new GraphNodeID(ID, c), c, c)).ToList(); }
        }

        public IGraphNode createNewInstance(string newId, GraphNodeMetadata m)
        {
            var id = new GraphNodeID(m.ID.GraphID, newId);
            switch (m.Type)
            {
                case "BinarySwitcher": return new BinarySwitcher(id);
                case "Schmitt trigger": return new Schmitttrigger(id);
                case "Convert2Double": return new Convert2Double(id);
                case "Convert2DoubleArray": return new Convert2DoubleArray(id);
                case "Convert2Int": return new Convert2Int(id);
                case "PassThrough": return new PassThrough(id);
            }
            return null;
        }

        /// <summary>
        /// Nodes are not saved on their own, so there is nothing to restore.
        /// </summary>
        public IGraphNode createSavedInstance(ManagedTreeItem item)
        {
            return null;
        }
    }
}
