/*
 * Handler for NodePropertyChanged: the node, the changed property and a value.
 */
namespace LumosLIB.GUI.Windows.ProjectExplorer
{
	public delegate void ExplorerNodePropertyChangedEvent(IProjectExplorerNode node, ENodeChangedProperty changedProperty, object value);
}
