namespace org.symefen.lumos.Kernel.Resource {
	/// <summary>
	/// RAW is 0, so an unset type is treated as raw bytes.
	/// </summary>
	public enum ELumosResourceType {
		/// <summary>
		/// a raw binary resource
		/// </summary>
		RAW = 0,

		/// <summary>
		/// a managed resource containing blocks
		/// of managed data that is to be interpreted
		/// before being used.
		/// </summary>
		MANAGED_TREE = 1
	}
}
