using System;

namespace LumosLIB.Kernel.FilterGraph.Nodes
{
	/// <summary>
	/// Beschreibt einen einzelnen Input
	/// </summary>
	public abstract class AbstractGraphNodePort : IGraphNodePort {
		/// <summary>
		/// Identity, owner, direction and type are fixed at construction. Only Value changes.
		/// </summary>
		private readonly GraphPortID id;
		private readonly IGraphNode parent;
		private readonly EGraphPort port;
		private readonly EGraphIOType type;
		
		/// <summary>
		/// Erzeugt ein neuen IO
		/// </summary>
		/// <param name="id">Die ID des IO</param>
		/// <param name="parent">Der Elternknoten, zur welchem der IO gehoert</param>
		/// <param name="port">Input/Output</param>
		/// <param name="type">Der Typ des Wert</param>
		protected AbstractGraphNodePort (GraphPortID id, IGraphNode parent, EGraphPort port, EGraphIOType type)
		{
			this.id = id;
			this.parent = parent;
			this.port = port;
			this.type = type;
		}

		#region IGraphNodePort implementation
		
		public GraphPortID ID {
			get {
				return this.id;
			}
		}

		public IGraphNode Parent {
			get {
				return this.parent;
			}
		}
		
		public GraphPortMetadata Metadata {
			get {
				// Builds a new metadata object on each read from the fixed ID, direction and type.
				return new GraphPortMetadata(this.ID, this.IO, this.Type);
			}
		}

		public EGraphPort IO {
			get {
				return this.port;
			}
		}

		public EGraphIOType Type {
			get {
				return this.type;
			}
		}
		
		public int Cardinality {
			get {
				return -1;
			}
		}
		
		/// <summary>
		/// Stored as given. Nothing checks it against Type, and there is no locking.
		/// </summary>
		public object Value {
			get ;
			set;
		}
		#endregion
	}
}
