namespace org.symefen.lumos.Kernel.Run {
	/// <summary>
	/// STOPPED is 0, so the default level is stopped. The normal order is STARTING, RUNNING,
	/// STOPPING and then STOPPED.
	/// </summary>
	public enum ERunLevel {
		/// <summary>
		/// The manager is not running - initialized = false
		/// </summary>
		STOPPED = 0,

		/// <summary>
		/// The manager is starting up
		/// </summary>
		STARTING = 1,

		/// <summary>
		/// The manager has been successfully started
		/// and is initialized = true and running = true
		/// </summary>
		RUNNING = 2,

		/// <summary>
		/// Shutting down the manager into initialized = false
		/// </summary>
		STOPPING = 3
	}
}
