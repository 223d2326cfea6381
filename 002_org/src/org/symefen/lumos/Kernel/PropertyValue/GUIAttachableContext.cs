using System;
using org.symefen.lumos.Kernel.PropertyValue.Attachable;

namespace org.symefen.lumos.Kernel.PropertyValue {
	/// <summary>
	///     GUIAttachableContext contains an IGUIPropertyAttachable and the current attached SubPropertyName
	/// </summary>
	[Serializable]
	public struct GUIAttachableContext {
		public readonly IGUIPropertyAttachable Attachable;
		public readonly string AttachedToSubProperty;

		/// <summary>
		///     Create
		/// </summary>
		/// <param name="attachable">The Clients attachable that wants to be a GUIAttachable</param>
		/// <param name="subPropertyName">The sub property this attachable is attached to</param>
		/// <exception cref="ArgumentNullException">attachable is null</exception>
		public GUIAttachableContext(IGUIPropertyAttachable attachable, string subPropertyName) {
			// The null check keeps Equals and GetHashCode safe, since both read Attachable.ID. A
			// default-constructed struct bypasses this check.
			if (attachable == null) throw new ArgumentNullException("attachable");
			Attachable = attachable;
			AttachedToSubProperty = subPropertyName;
		}

		public override bool Equals(object obj) {
			if (obj is GUIAttachableContext) {
				GUIAttachableContext other = (GUIAttachableContext) obj;
				// Equality uses only the attachable's ID and the sub-property name, so two
				// different attachable instances with the same ID are equal.
				return Equals(other.AttachedToSubProperty, AttachedToSubProperty) && Equals(other.Attachable.ID, Attachable.ID);
			}
			return false;
		}

		public override int GetHashCode() {
			// A null sub-property hashes like an empty string. Equals still tells null and empty
			// apart, which keeps the hash rule intact.
			return Attachable.ID.GetHashCode() + 17*(AttachedToSubProperty ?? string.Empty).GetHashCode();
		}
	}
}
