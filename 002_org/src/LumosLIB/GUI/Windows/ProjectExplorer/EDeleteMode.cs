namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// How deleting a node is confirmed.
	/// </summary>
	public enum EDeleteMode
	{
		ASK
	}
}
