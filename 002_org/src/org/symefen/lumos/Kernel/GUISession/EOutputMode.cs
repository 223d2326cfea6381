/*
 * Output modes ALL, FILTER and HIDDEN, where ALL is 0 and therefore the default.
 */
namespace org.symefen.lumos.Kernel.GUISession {
	public enum EOutputMode {
		ALL,
		FILTER,
		HIDDEN
	}
}
