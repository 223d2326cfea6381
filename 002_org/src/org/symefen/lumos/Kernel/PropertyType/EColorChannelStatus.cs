namespace org.symefen.lumos.Kernel.PropertyType {
	/// <summary>
	/// SET is 0, so the default status means Current already equals Target.
	/// </summary>
	public enum EColorChannelStatus {
		/// <summary>
		/// the channel is set to this value, Target = Current
		/// </summary>
		SET = 0,

		/// <summary>
		/// The channel is fading, Current is changing
		/// but not equal to Target.
		/// </summary>
		FADING = 1
	}
}
