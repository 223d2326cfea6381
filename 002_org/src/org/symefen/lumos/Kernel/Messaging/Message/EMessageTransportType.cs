namespace org.symefen.lumos.Kernel.Messaging.Message {
	/// <summary>
	/// Order matters: ALL is the first member and so is the default value of an unset field.
	/// </summary>
	public enum EMessageTransportType {
		/// <summary>
		/// broadcast to all sessions (default)
		/// </summary>
		ALL,

		/// <summary>
		/// include the spezified sessions
		/// </summary>
		INCLUDE,

		/// <summary>
		/// exclude the spezified sessions
		/// </summary>
		EXCLUDE,

		/// <summary>
		/// to the kernel only
		/// </summary>
		JUST_KERNEL
	}
}
