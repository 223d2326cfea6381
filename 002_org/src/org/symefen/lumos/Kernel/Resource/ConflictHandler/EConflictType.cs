/*
 * Conflict kinds, enumeration or attribute, with UNKNOWN as zero default.
 */
namespace org.symefen.lumos.Kernel.Resource.ConflictHandler {
	public enum EConflictType {
		UNKNOWN = 0,
		ENUMERATION = 1,
		ATTRIBUTE = 2
	}
}
