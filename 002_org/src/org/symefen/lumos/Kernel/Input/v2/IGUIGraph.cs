namespace org.symefen.lumos.Kernel.Input.v2 {
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using org.symefen.lumos.Kernel.Naming;
    using LumosLIB.Kernel;

    /// <summary>
    /// Represents a Graph inside a Bank. Graphs process data with help of Workers connected by Edges and are lourching points for Inputs.
    /// </summary>
    public interface IGUIGraph : ILookupable {

        // mandatory property
        string ID { get; }

        // mandatory property
        string Name { get; set; }

        // mandatory property
        bool Active { get; set; }

        // mandatory property
        EGraphState State { get; }

        // mandatory property
        ReadOnlyCollection<NodeMetadata> Nodes { get; }

        /// <summary>
        /// Node parameters are addressed by node ID and parameter. The set and test calls return a
        /// nullable bool, giving a third outcome beyond success and failure; test lets a value be
        /// checked before it is applied.
        /// </summary>
        List<GenericParameter> GetNodeParameters( GraphNodeID nodeId );
        object getNodeParameter( GraphNodeID nodeId, GenericParameter parameter );
        bool? setNodeParameter( GraphNodeID nodeId, GenericParameter parameter, object value );
        bool? testNodeParameter(GraphNodeID nodeId, GenericParameter parameter, object value);
    }
}
