/*
 * Callback naming the store type and resource that changed.
 */
namespace org.symefen.lumos.Kernel.Resource.Listener {
	public interface IResourceListener {
		void resourceChanged(EResourceType type, LumosResourceMetadata resource);
	}
}
