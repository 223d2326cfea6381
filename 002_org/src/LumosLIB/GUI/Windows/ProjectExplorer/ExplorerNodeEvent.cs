/*
 * Handler for NodeAdded, NodeRemoved and NodeMoved: the parent item and node.
 */
namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	public delegate void ExplorerNodeEvent(IProjectExplorerItem parent, IProjectExplorerNode node);
}
