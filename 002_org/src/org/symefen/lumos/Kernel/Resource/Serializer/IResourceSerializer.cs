/*
 * Named converter between objects of its listed types and ManagedTreeItem trees; deserialize is
 * also given a list of IOError for errors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace org.symefen.lumos.Kernel.Resource.Serializer {
	public interface IResourceSerializer {
		string SerializerName { get; }

		ReadOnlyCollection<Type> SerializableTypes { get; }

		ManagedTreeItem serialize(object o);

		object deserialize(ManagedTreeItem item, List<IOError> error);
	}
}
