/*
 * System kinds kernel and GUI, with UNKNOWN as zero default.
 */
namespace org.symefen.lumos.Kernel.Run {
	public enum ESystemType {
		UNKNOWN = 0,
		KERNEL = 1,
		GUI = 2
	}
}
