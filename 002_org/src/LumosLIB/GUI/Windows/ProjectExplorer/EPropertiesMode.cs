namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// Whether an item shows its own properties.
	/// </summary>
	public enum EPropertiesMode
	{
		NONE,
		OWN_PROPERTIES
	}
}
