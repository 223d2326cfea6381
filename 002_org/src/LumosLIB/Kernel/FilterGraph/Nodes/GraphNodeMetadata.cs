using System;
using System.Collections.Generic;

namespace LumosLIB.Kernel.FilterGraph.Nodes
{
	/// <summary>
	/// Eindeutige ID des Knoten
	/// </summary>
	public struct GraphNodeID {
		/// <summary>
		/// Die GraphID
		/// </summary>
		public readonly String GraphID;
		/// <summary>
		/// Die Knoten ID
		/// </summary>
		public readonly String NodeID;
		
		/// <summary>
		/// Initialisert eine neue Knoten-ID
		/// </summary>
		/// <param name="graphId">Die ID des zugehoerigen Graphen</param>
		/// <param name="nodeId">Die ID des Knoten</param>
		public GraphNodeID(String graphId, String nodeId ) {
			this.GraphID = graphId;
			this.NodeID = nodeId;
		}

		public override bool Equals (object obj)
		{
			if( obj is GraphNodeID ) {
				var other = (GraphNodeID)obj;
				
				// Both parts must match. Object.Equals treats two null IDs as equal.
				return Object.Equals( this.GraphID, other.GraphID ) && Object.Equals( this.NodeID, other.NodeID );
			}
			return false;
		}

		public override int GetHashCode ()
		{
			// 0x11 is 17, so hashes 2 and 3 give 2 + 17 * 3 = 53. Overflow wraps in the default
			// unchecked context.
			return this.GraphID.GetHashCode() + 0x11 * this.NodeID.GetHashCode();
		}
	
	}


	/// <summary>
	/// Beschreibung des Nodes
	/// </summary>
	[Serializable]
	public sealed class GraphNodeMetadata
	{
		public readonly GraphNodeID ID;
		public readonly String Name;
		
		public readonly String Type;
		
		private readonly List<GraphPortMetadata> _ios = new List<GraphPortMetadata>();
		
		public GraphNodeMetadata(GraphNodeID id, String type, String name ) {
			this.ID = id;
			this.Name = name;
			this.Type = type;
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<GraphPortMetadata> Connections {
			get {
				// A read-only view of the live list, so later AddIO calls show through it.
				return _ios.AsReadOnly();
			}
		}
		
		/// <summary>
		/// No duplicate check and no locking.
		/// </summary>
		public void AddIO( GraphPortMetadata io ) {
			_ios.Add(io);
		}
	}
}
