/*
 * Access modes used by file handles and resource loads: read, read-write, write.
 */
namespace org.symefen.lumos.Kernel.Resource {
	public enum EResourceAccess {
		READ = 0,
		READ_WRITE = 1,
		WRITE = 2
	}
}
