namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// How SortNodes orders the child nodes; NONE lets the parent branch decide.
	/// </summary>
	public enum ENodeSorting
	{
		NONE,
		SHUFFLE,
		BY_DISPLAYNAME
	}
}
