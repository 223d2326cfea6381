using System;
using LumosLIB.Tools;

namespace LumosLIB.Kernel.FilterGraph.Nodes
{
	/// <summary>
	/// ID des Knoten-Ios
	/// </summary>
	public struct GraphPortID {
		/// <summary>
		/// Die ID des Knotens
		/// </summary>
		public readonly GraphNodeID NodeID;
		/// <summary>
		/// Die ID des IOs
		/// </summary>
		public readonly String PortID;
		
		/// <summary>
		/// Erzeugt eine neue IO-ID
		/// </summary>
		/// <param name="nodeId">Die Knoten-ID</param>
		/// <param name="portId">Die IO-ID</param>
		public GraphPortID( GraphNodeID nodeId, String portId ) {
			this.NodeID = nodeId;
			this.PortID = portId;
		}

		public override bool Equals (object obj)
		{
			if( obj is GraphPortID ) {
				var other = (GraphPortID)obj;
				
				// NodeID compares through GraphNodeID.Equals, so graph ID, node ID and port ID
				// must all match.
				return Object.Equals( this.NodeID, other.NodeID ) && Object.Equals( this.PortID, other.PortID );
			}
			return false;
		}

		public override int GetHashCode ()
		{
			// 0x1F is 31, so a node hash of 5 and a port hash of 2 give 5 + 31 * 2 = 67.
			return this.NodeID.GetHashCode() + 0x1F * this.PortID.GetHashCode();
		}
	}
	
	/// <summary>
	/// Beschreibt ein Knoten-IO
	/// </summary>
	[Serializable]
	public class GraphPortMetadata {
		/// <summary>
		/// Die GraphNodePortID
		/// </summary>
		public readonly GraphPortID ID;
		/// <summary>
		/// Ist es ein Input, Output oder Beides?
		/// </summary>
		public readonly EGraphPort IO;
		/// <summary>
		/// Welche Art von Daten erwartet dieser Port
		/// </summary>
		public readonly EGraphIOType Type;
		
		/// <summary>
		/// Erzeugt ein neuen IO-Deskriptor
		/// </summary>
		/// <param name="id">Die ID des IO</param>
		/// <param name="io">Der IO-Typ (In/Out)</param>
		/// <param name="type">Typ des IO (Frei)</param>
		public GraphPortMetadata( GraphPortID id, EGraphPort io, EGraphIOType type ) {
			// Plain value holder for a port's ID, direction and type, fixed when it is built.
			this.ID = id;
			this.Type = type;
			this.IO = io;
		}
	}
}
