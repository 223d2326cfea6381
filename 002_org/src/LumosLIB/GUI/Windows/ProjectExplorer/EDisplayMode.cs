namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// Which sub nodes the explorer shows.
	/// </summary>
	public enum EDisplayMode
	{
		DIRECTORYS
	}
}
