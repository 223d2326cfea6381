namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// What the user may do with a node.
	/// </summary>
	public enum ENodeOptions
	{
		MOVE
	}
}
