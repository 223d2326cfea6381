namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	/// <summary>
	/// The root of one explorer tree; it decides whether directories may be added below it.
	/// </summary>
	public interface IProjectExplorerBranch : IProjectExplorerItem
	{
		bool CanAddDir { get; }
	}
}
