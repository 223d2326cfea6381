using System;

namespace LumosLIB.Kernel.FilterGraph.Nodes
{
	/// <summary>
	/// Eindeutige ID der Schnittstelle
	/// </summary>
	public struct GraphEdgeID {
		/// <summary>
		/// Die GraphID
		/// </summary>
		public readonly String GraphID;
		/// <summary>
		/// Die Knoten ID
		/// </summary>
		public readonly String EdgeID;
		
		/// <summary>
		/// Initialisert eine verbindung
		/// </summary>
		/// <param name="graphId">Die ID des zugehoerigen Graphen</param>
		/// <param name="edgeId">Die ID der Verbindung</param>
		public GraphEdgeID(String graphId, String edgeId ) {
			this.GraphID = graphId;
			this.EdgeID = edgeId;
		}

		public override bool Equals (object obj)
		{
			if( obj is GraphEdgeID ) {
				var other = (GraphEdgeID)obj;
				
				// Graph ID and edge ID must both match. Two null IDs count as equal.
				return Object.Equals( this.GraphID, other.GraphID ) && Object.Equals( this.EdgeID, other.EdgeID );
			}
			return false;
		}

		public override int GetHashCode ()
		{
			// Same scheme as GraphNodeID: 0x11 is 17, so hashes 4 and 1 give 4 + 17 * 1 = 21.
			return this.GraphID.GetHashCode() + 0x11 * this.EdgeID.GetHashCode();
		}
	}
	
	/// <summary>
	/// Metadaten der Verknuepfung
	/// </summary>
	[Serializable]
	public sealed class GraphEdgeMetadata {
		/// <summary>
		/// Holds the port metadata objects passed in. GraphEdge passes fresh ones on each read, so
		/// later port changes do not reach this object.
		/// </summary>
		public readonly GraphEdgeID ID;
		public readonly GraphPortMetadata Input;
		public readonly GraphPortMetadata Output;
		
		public GraphEdgeMetadata( GraphEdgeID id, GraphPortMetadata input, GraphPortMetadata output ) {
			this.ID = id;
			this.Input = input;
			this.Output = output;
		}
	}
}
