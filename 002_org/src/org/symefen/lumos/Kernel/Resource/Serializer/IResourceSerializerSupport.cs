/*
 * Object-side hooks around serialization, plus writing itself to and reading itself from a
 * ManagedTreeItem.
 */
namespace org.symefen.lumos.Kernel.Resource.Serializer {
	public interface IResourceSerializerSupport {
		void BeforeSerialization();
		void AfterDeserialization();

		bool WriteToManagedTree(ManagedTreeItem item);
		void ReadFromManagedTree(ManagedTreeItem item);
	}
}
