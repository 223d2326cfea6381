/*
 * Handler for events about a whole explorer item, such as NodesCleared.
 */
namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	public delegate void ExplorerItemEvent(IProjectExplorerItem item);
}
