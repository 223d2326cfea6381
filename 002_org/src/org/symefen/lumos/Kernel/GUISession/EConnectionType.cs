namespace org.symefen.lumos.Kernel.GUISession {
	/// <summary>
	/// LOCAL is 0, so an unassigned connection type reads LOCAL.
	/// </summary>
	public enum EConnectionType {
		LOCAL,
		REMOTE, //Session und GUI sitzen jeweils auf zwei unterschiedlichen Endgeräten
		INTERNAL // Session und GUI sitzen im selben lumos-Prozess
	}
}
