/*
 * Tree node describing an input listener. Each entry has an ID, an optional name, a parent link
 * fixed at construction, a CanListen flag and a list of children. AddChild accepts only children
 * whose Parent already equals this node, so a child's parent must be set when the child is
 * created. Equality and hashing combine the ID with the whole parent chain, recursively.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace org.symefen.lumos.Kernel.Input
{
	/// <summary>
	/// Beschreibt einen InputEvent-Listener
	/// </summary>
	[Serializable]
	public class InputListenerMetadata
	{
		/// <summary>
		/// Die ID
		/// </summary>
		public InputListenerMetadataID ID;
		/// <summary>
		/// Der Name
		/// </summary>
		public readonly String Name;
		/// <summary>
		/// Beschreibt den Eltern-Metadaten-Container
		/// </summary>
		public readonly InputListenerMetadata Parent;
		
		/// <summary>
		/// Name stays null and CanListen stays true.
		/// </summary>
		public InputListenerMetadata( InputListenerMetadataID id, InputListenerMetadata parent ) : this( id, null, parent) {
			
		}
		
		public InputListenerMetadata( InputListenerMetadataID id, string name, InputListenerMetadata parent ) : this(id, name, parent, true) {
			
		}
		
		private readonly List<InputListenerMetadata> children = new List<InputListenerMetadata>();
		/// <summary>
		/// Defaults to true; only the four-argument constructor can set it to false.
		/// </summary>
		public readonly bool CanListen = true;
		
        public InputListenerMetadata(InputListenerMetadataID id, string name, InputListenerMetadata parent, bool canListen )
		{
            ID = id;
			this.Name = name;
			this.CanListen = canListen;
			Parent = parent;

		}

		/// <summary>
		/// Beschreibt alle Child-Elemente
		/// </summary>
		public ReadOnlyCollection<InputListenerMetadata> Children {
			get {
				return this.children.AsReadOnly();
			}
		}
		
		/// <summary>
		/// Fuegt ein Child-Element in die Liste der Kinder ein
		/// </summary>
		/// <param name="meta">Das Child-Element</param>
		public void AddChild( InputListenerMetadata meta ) {
			// A child with a null Parent fails here with NullReferenceException, not
			// InvalidOperationException. The same child can be added twice.
			if( ! meta.Parent.Equals(this) ) {
				throw new InvalidOperationException();
			}
			children.Add( meta );
		}

		public override bool Equals(object obj)
		{
			if (obj is InputListenerMetadata)
			{
				var inputListenerMetadata = (InputListenerMetadata) obj;

				// Parents are compared with Equals, which recurses up both chains, so two entries
				// match only if their IDs agree at every level; two roots match on ID alone.
				if (Equals(inputListenerMetadata.Parent, Parent))
				{
					return inputListenerMetadata.ID.Equals(ID);
				}
			}
			return false;
		}

		public override int GetHashCode()
		{
		    var result = ID.GetHashCode();

            if (Parent != null)
		    {
                // For example, a root hashes to its ID hash h0, and its child with ID hash h1
                // hashes to h1 + 17*h0, wrapping on overflow.
                result += 17 * Parent.GetHashCode();
		    }

		    return result;
		}

        public void SetNewId(InputListenerMetadataID id)
        {
            // ID is not readonly so this can change it, but Equals and GetHashCode depend on it,
            // so an entry used as a hash key must be removed before the change and added again
            // after.
            ID = id;
        }
	}
}
