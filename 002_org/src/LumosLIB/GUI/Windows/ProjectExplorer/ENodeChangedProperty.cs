namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// A node property that changed (NodePropertyChanged).
	/// </summary>
	public enum ENodeChangedProperty
	{
	}
}
