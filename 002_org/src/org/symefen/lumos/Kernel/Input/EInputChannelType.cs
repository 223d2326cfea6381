namespace org.symefen.lumos.Kernel.Input
{
	/// <summary>
	/// Shape of a channel's value. Adapter graphs convert between these types, so consumers rely on
	/// the index layout given for each entry.
	/// </summary>
	public enum EInputChannelType
	{
		/// <summary>
		/// value will be a double
		/// </summary>
		RANGE,
		/// <summary>
		/// value will be a double[], 0 -> left, 1-> right
		/// </summary>
		RANGE_2D,
		/// <summary>
		/// value will be a double[], 0 -> left, 1-> right, 2-> bottom
		/// </summary>
		RANGE_3D,
		/// <summary>
		/// value will be a double
		/// </summary>
		JOG,
		/// <summary>
		/// value will be a double[], 0 -> left, 1-> right
		/// </summary>
		JOG_2D,
		/// <summary>
		/// value will be a double[], top, left, bottom
		/// </summary>
		JOG_3D,
		/// <summary>
		/// value will be a bool
		/// </summary>
		BUTTON,
		/// <summary>
		/// Determines a beat
		/// value will be a double
		/// </summary>
		BEAT,
		/// <summary>
		/// value will be a double[], 0 -> Frames, 1-> Seconds, 3-> Minutes, 4-> Hours
		/// </summary>
		TIMECODE,
		/// <summary>
		/// Determines a time in milliseconds
		/// </summary>
		TIME,
		/// <summary>
		/// Accepts any value
		/// </summary>
		RAW
		
	}
}
