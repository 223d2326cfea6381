/*
 * Immutable link between two graph node ports. It stores an ID, an input port and an output port
 * as given. Each read of Metadata combines the edge ID with the metadata that both ports produce
 * at that moment.
 */
using LumosLIB.Kernel.FilterGraph;
using LumosLIB.Kernel.FilterGraph.Nodes.Ports;

namespace LumosLIB.Kernel.FilterGraph.Nodes
{
    public class GraphEdge : IGraphEdge
    {
        private readonly GraphEdgeID id;
        private readonly IGraphNodePort input;
        private readonly IGraphNodePort output;

        public GraphEdge (GraphEdgeID id, IGraphNodePort input, IGraphNodePort output)
        {
            this.id = id;
            this.input = input ;
            this.output = output ;
        }

        #region IGraphEdge implementation

        public GraphEdgeID ID
        {
            get
            {
                return this.id;
            }
        }

        public GraphEdgeMetadata Metadata {
            get {
                // Nothing is cached: every read builds new metadata from the ports, and it throws
                // NullReferenceException if either port is null.
                return new GraphEdgeMetadata( this.ID, this.Input.Metadata, this.Output.Metadata );
            }
        }

        public IGraphNodePort Input {
            get
            {
                return this.input;
            }
        }

        public IGraphNodePort Output {
            get
            {
                return this.output;
            }
        }

        #endregion


    }
}
